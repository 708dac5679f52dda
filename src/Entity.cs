/*
 * Base class for game objects. Every saved property reads and writes one SerializableEntityState,
 * while runtime-only data (the think schedule, fade timer, paint caches and custom bounds) sits in
 * plain fields. Construction hands Initialize to the game as a callback, and Initialize posts a
 * two-second timer that ends a stuck spawn animation. Each Update runs the current think delegate
 * when it falls due, and SetThink swaps that delegate, which is how ScheduleRemove chains a fade
 * into removal. Movement goes through MoveTo, which checks the world's bounding planes and
 * colliding entities via CanMoveTo unless forced; SerializeEntity collects subclass state through
 * a virtual hook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace MustEatBrains
{
    public class Entity
    {
        /// <summary>
        /// Signature of a scheduled think step; Update calls whichever delegate _currentThink
        /// holds.
        /// </summary>
        protected delegate void ThinkDelegate(GameTime gameTime);

        private ZombieGame _game;
        /// <summary>
        /// Game time after which the current think runs. It starts at zero, so the first Update
        /// with positive game time runs the think.
        /// </summary>
        private TimeSpan _nextThink;
        private ThinkDelegate _currentThink;
        /// <summary>
        /// Non-null only while a fade runs; GetFadePercentage reads it, and FadeTimerComplete or
        /// ClearFadeTimer sets it back to null.
        /// </summary>
        private Timer _fadeTimer;
        private double _thinkRate;
        /// <summary>
        /// When set, this list replaces the single rectangle-derived box in GetBounds, for both
        /// collision and visible bounds.
        /// </summary>
        private List<BoundingBox> _customBoundingBox;
        /// <summary>
        /// Per-painter state passed by ref to Painter.Draw and reset to null whenever a different
        /// Painter is assigned.
        /// </summary>
        private object _paintCache;
        private object _overlayPainterCache;
        /// <summary>
        /// Holds every saved property; a restored entity uses the SerializedEntity's state object
        /// itself.
        /// </summary>
        private SerializableEntityState _serializableState;

        public Entity(ZombieGame game)
        {
            _serializableState = new SerializableEntityState();
            _game = game;
            // Each new entity draws its Id from the game; a restored entity keeps the Id stored in
            // its saved state.
            Id = game.GetEntityId();
            this.EntityClass = EntityClass.Unknown;
            this.PaintOrder = PaintOrder.Characters;
            this.AnimationState = AnimationState.Spawn;
            Speed = 1;
            // Size starts at the game's standard entity size; subclasses can assign a different
            // one afterwards.
            Size = new Vector2(game.StandardEntitySize.X, game.StandardEntitySize.Y);
            CompleteConstruction();
        }

        public Entity(ZombieGame game, SerializedEntity serialized)
        {
            // A restored entity needs saved state, because every property reads through it;
            // without it this throws ArgumentException.
            if (serialized.State == null)
            {
                throw new ArgumentException();
            }
            _serializableState = serialized.State;
            _game = game;
            // Whether it stands out of bounds is not saved, so it is worked out again here, or a
            // restored entity outside them could not walk back in.
            OutOfBounds = Game.BoundingBox.Contains(this.BoundingBox) != ContainmentType.Contains;
            CompleteConstruction();
        }

        /// <summary>
        /// Shared tail of both constructors. Neither the think delegate nor ThinkRate is saved, so
        /// a restored entity restarts on Think at a one-second rate, and Initialize is handed to
        /// the game as a post-update callback because it needs a GameTime that a constructor lacks.
        /// </summary>
        private void CompleteConstruction()
        {
            ThinkRate = 1;
            _currentThink = Think;
            Game.PostUpdateCallback(new TimerHandler(Initialize));
        }

        public EntityClass EntityClass
        {
            get
            {
                return _serializableState.EntityClass;
            }
            set
            {
                _serializableState.EntityClass = value;
            }
        }

        protected Faction Faction
        {
            get
            {
                return _serializableState.Faction;
            }
            set
            {
                _serializableState.Faction = value;
            }
        }

        public Vector2 Position
        {
            get
            {
                return _serializableState.Position;
            }
            // The setter is private, so after construction the position changes only through
            // MoveTo, which also refreshes OutOfBounds.
            private set
            {
                _serializableState.Position = value;
            }
        }

        public Vector2 Size
        {
            get
            {
                return _serializableState.Size;
            }
            set
            {
                _serializableState.Size = value;
            }
        }

        public Rectangle BoundingRectangle
        {
            get
            {
                return Helpers.RectangleFromPoints(Position, Position + Size);
            }
        }

        public Rectangle VisualRectangle
        {
            get
            {
                return GetVisualBounds();
            }
        }
        public BoundingBox BoundingBox
        {
            get
            {
                return Helpers.BoundingBoxFromRectangle(this.BoundingRectangle);
            }
        }

        /// <summary>
        /// The painter may report drawn bounds that differ from the collision rectangle, using its
        /// paint cache; with no painter this equals BoundingBox.
        /// </summary>
        public BoundingBox VisualBoundingBox
        {
            get
            {
                Rectangle bounds = BoundingRectangle;
                if (Painter != null)
                {
                    bounds = Painter.GetVisualBounds(BoundingRectangle, _paintCache);
                }
                return Helpers.BoundingBoxFromRectangle(bounds);
            }
        }

        public int Id
        {
            get
            {
                return _serializableState.Id;
            }
            private set
            {
                _serializableState.Id = value;
            }
        }

        public PaintOrder PaintOrder
        {
            get
            {
                return _serializableState.PaintOrder;
            }
            set
            {
                _serializableState.PaintOrder = value;
            }
        }
        public AnimationState AnimationState
        {
            get
            {
                return _serializableState.State;
            }
            protected set
            {
                _serializableState.State = value;
            }
        }

        public ZombieGame Game
        {
            get
            {
                return _game;
            }
        }

        public bool Incorporeal
        {
            get
            {
                return _serializableState.Incorporeal;
            }
            set
            {
                _serializableState.Incorporeal = value;
            }
        }
        public bool NotPermeable
        {
            get
            {
                return _serializableState.NotPermeable;
            }
            set
            {
                _serializableState.NotPermeable = value;
            }
        }

        public string Name
        {
            get
            {
                return _serializableState.Name;
            }
            set
            {
                _serializableState.Name = value;
            }
        }
        public float Speed
        {
            get
            {
                return _serializableState.Speed;
            }
            set
            {
                _serializableState.Speed = value;
            }
        }
        /// <summary>
        /// Seconds between thinks; kept in a runtime field and not saved.
        /// </summary>
        public double ThinkRate
        {
            get
            {
                return _thinkRate;
            }
            set
            {
                _thinkRate = value;
            }
        }

        public Vector2 FacingDirection
        {
            get
            {
                return _serializableState.FacingDirection;
            }
            set
            {
                _serializableState.FacingDirection = value;
            }
        }

        public EntityPainter Painter
        {
            get
            {
                return _serializableState.Painter;
            }
            set
            {
                // Only assigning a different painter clears the cache, so assigning the same
                // painter again keeps its cached state.
                if (!object.ReferenceEquals(_serializableState.Painter, value))
                {
                    _serializableState.Painter = value;
                    _paintCache = null;
                }
            }
        }

        public EntityPainter OverlayPainter
        {
            get
            {
                return _serializableState.OverlayPainter;
            }
            set
            {
                // Applies the same rule as Painter to the overlay painter's cache.
                if (!object.ReferenceEquals(_serializableState.OverlayPainter, value))
                {
                    _serializableState.OverlayPainter = value;
                    _overlayPainterCache = null;
                }
            }
        }

        protected List<BoundingBox> CustomBoundingBox
        {
            get
            {
                return _customBoundingBox;
            }
            set
            {
                _customBoundingBox = value;
            }
        }
        /// <summary>
        /// Custom boxes are returned as the stored list itself, so a caller that changes it changes
        /// the entity's bounds. Otherwise a new one-box list is built on every call from either the
        /// visual or the collision box.
        /// </summary>
        public List<BoundingBox> GetBounds(bool useVisibleBounds)
        {
            if (CustomBoundingBox != null)
            {
                return CustomBoundingBox;
            }
            else
            {
                List<BoundingBox> boxes = new List<BoundingBox>();
                if (useVisibleBounds)
                {
                    boxes.Add(this.VisualBoundingBox);
                }
                else
                {
                    boxes.Add(this.BoundingBox);
                }
                return boxes;
            }
        }

        /// <summary>
        /// Runs once through the callback set in CompleteConstruction. An override that skips base
        /// loses the two-second timer that ends a stuck spawn animation.
        /// </summary>
        protected virtual void Initialize(GameTime gameTime)
        {
            this.PostTimer(new Timer(gameTime, TimeSpan.FromSeconds(2), new TimerHandler(ForceCompleteSpawn)));
        }

        public virtual void Update(GameTime gameTime)
        {
            // Think runs when game time passes _nextThink, and is then rescheduled ThinkRate
            // seconds later, measured from now rather than from the previous due time, unless the
            // think set its own time with SetThink (a fade then runs to its end).
            if (gameTime.TotalGameTime > _nextThink)
            {
                // Keeping the due time lets the check below detect a SetThink call made inside the
                // think, which then keeps its own schedule.
                var due = _nextThink;
                _currentThink(gameTime);
                if (_nextThink == due)
                {
                    var dt = TimeSpan.FromSeconds(ThinkRate);
                    // With ThinkRate 1, a think that runs at 5.03 s next runs after 6.03 s, so
                    // late frames shift the schedule and at most one think runs per Update.
                    _nextThink = gameTime.TotalGameTime + dt;
                }
            }
        }

        public void PostTimer(TimerBase timer)
        {
            _game.PostTimer(timer);
        }

        protected virtual void Think(GameTime gameTime)
        {
        }

        /// <summary>
        /// Replaces the think step and sets the absolute game time after which it runs; Update does
        /// not overwrite that time for the current cycle.
        /// </summary>
        protected void SetThink(ThinkDelegate think, TimeSpan thinkTime)
        {
            _currentThink = think;
            _nextThink = thinkTime;
        }

        /// <summary>
        /// There are three paths. fastFade starts the fade now, lasting timeTilRemoval seconds;
        /// otherwise, after timeTilRemoval seconds, the entity either starts a fade of
        /// TemporaryEntityCache.FadeTime and then is removed, or is removed directly. For example,
        /// fade with 3 seconds at game time 10 s starts fading after 13 s, and removal follows
        /// FadeTime seconds later.
        /// </summary>
        protected void ScheduleRemove(GameTime gameTime, double timeTilRemoval, bool fade, bool fastFade)
        {
            if (fastFade)
            {
                FadeToRemoveThink(gameTime, timeTilRemoval);
            }
            else
            {
                TimeSpan newThink = gameTime.TotalGameTime + TimeSpan.FromSeconds(timeTilRemoval);
                if (fade)
                {
                    SetThink(FadeToRemoveThink, newThink);
                }
                else
                {
                    SetThink(RemoveFromGame, newThink);
                }
            }
        }

        /// <summary>
        /// Returns 1 when no fade runs, otherwise counts down toward 0 as the timer advances; if
        /// Progress reports 0.25, this returns 0.75.
        /// </summary>
        public float GetFadePercentage(GameTime gameTime)
        {
            if (_fadeTimer == null)
            {
                return 1;
            }
            else
            {
                return 1 - _fadeTimer.Progress(gameTime.TotalGameTime);
            }
        }
        private void FadeToRemoveThink(GameTime gameTime)
        {
            FadeToRemoveThink(gameTime, TemporaryEntityCache.FadeTime);
        }
        /// <summary>
        /// The timer is created once; a later call leaves the running fade alone but still moves
        /// removal to fadeTime seconds from now.
        /// </summary>
        private void FadeToRemoveThink(GameTime gameTime, double fadeTime)
        {
            TimeSpan newThink = gameTime.TotalGameTime + TimeSpan.FromSeconds(fadeTime);
            if (_fadeTimer == null)
            {
                // FadeTimerComplete sets the field back to null when the timer ends, so
                // GetFadePercentage reports 1 again from then on.
                _fadeTimer = new Timer(gameTime, TimeSpan.FromSeconds(fadeTime), FadeTimerComplete);
                this.PostTimer(_fadeTimer);
            }
            SetThink(RemoveFromGame, newThink);
        }
        /// <summary>
        /// Stops a running fade only; a RemoveFromGame think already scheduled stays in place.
        /// </summary>
        protected void ClearFadeTimer()
        {
            if (_fadeTimer != null)
            {
                _game.CancelTimer(_fadeTimer);
                _fadeTimer = null;
            }
        }
        private void FadeTimerComplete(GameTime gameTime)
        {
            _fadeTimer = null;
        }

        /// <summary>
        /// OnRemove runs before Game.RemoveEntity, giving subclasses a hook before the game drops
        /// the entity.
        /// </summary>
        public void RemoveFromGame(GameTime gameTime)
        {
            OnRemove(gameTime);
            Game.RemoveEntity(this);
        }

        protected virtual void OnRemove(GameTime gameTime)
        {
        }
        /// <summary>
        /// The body painter draws first and the overlay painter on top, each with its own cache
        /// passed by ref so painters can keep state between frames.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (this.Painter != null)
            {
                this.Painter.Draw(spriteBatch, gameTime, this, ref _paintCache);
            }
            if (this.OverlayPainter != null)
            {
                this.OverlayPainter.Draw(spriteBatch, gameTime, this, ref _overlayPainterCache);
            }
        }

        public virtual void DrawOverlays(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // The LivingEntities level turns on outlines for living entities only; the
            // NonLivingEntities level turns them on for every entity class.
            if ((this.EntityClass == EntityClass.LivingEntity && Game.CheckDrawDebug(DrawDebugLevel.LivingEntities)) ||
              Game.CheckDrawDebug(DrawDebugLevel.NonLivingEntities))
            {

                // A faint black outline marks the collision rectangle; a faint blue one is added
                // only when the visual bounds differ from it.
                Helpers.DrawOutline(spriteBatch, Game, Game.TransformIntoScreenSpace(BoundingRectangle), 1, new Color(0, 0, 0, 32));
                Rectangle visRect = this.GetVisualBounds();
                if (visRect != this.BoundingRectangle)
                {
                    Helpers.DrawOutline(spriteBatch, Game, Game.TransformIntoScreenSpace(visRect), 1, new Color(0, 0, 255, 32));
                }
                bool trigger = this is Trigger;
                // Triggers are filled even though incorporeal, and always in green; other
                // corporeal entities are blue when NotPermeable and green otherwise.
                if (!Incorporeal || trigger)
                {
                    Color boundingColor = new Color(0, 0, 255, 64);
                    if (!NotPermeable || trigger)
                    {
                        boundingColor = new Color(0, 255, 0, 64);
                    }
                    foreach (BoundingBox box in GetBounds(false))
                    {
                        Helpers.DrawColorFill(spriteBatch, Game, Game.TransformIntoScreenSpace(Helpers.RectangleFromBoundingBox(box)), boundingColor);
                    }
                }
                if (Name != null)
                {
                    spriteBatch.DrawString(Game.GameContent.Font, Name, Game.TransformIntoScreenSpace(Position), Styles.GetColor(StyleId.UITextShadow));
                }
            }
        }

        protected Rectangle GetVisualBounds()
        {
            Rectangle bounds = BoundingRectangle;
            if (Painter != null)
            {
                // When no paint cache exists yet, the entity itself is passed in its place.
                bounds = Painter.GetVisualBounds(bounds, _paintCache ?? this);
            }
            return bounds;
        }

        /// <summary>
        /// Normalizes the step, records it as FacingDirection and scales it by the game's speed
        /// vector. If the full step is blocked, it tries the larger axis alone and then the smaller
        /// one, so an entity slides along obstacles; for example, a blocked step (3, -4) tries (0,
        /// -4) and then (3, 0).
        /// </summary>
        public bool Move(Vector2 diff)
        {
            if (diff != Vector2.Zero)
            {
                diff.Normalize();
                FacingDirection = diff;
                diff = Vector2.Multiply(diff, Game.GetSpeedVector(Speed));
            }
            bool retValue = false;
            if (diff != Vector2.Zero)
            {
                List<Entity> ignore;
                // The collision list from the full step becomes the set checked for the
                // single-axis steps; after a failure on a bounding plane it is null, so those
                // steps check every entity.
                retValue = MoveTo(Position + diff, false, null, out ignore);
                if (!retValue)
                {
                    Vector2 first = diff;
                    Vector2 second = diff;
                    if (Math.Abs(diff.Y) > Math.Abs(diff.X))
                    {
                        first.X = 0;
                        second.Y = 0;
                    }
                    else
                    {
                        first.Y = 0;
                        second.X = 0;
                    }
                    // An axis step that is near zero or equal to the full step is skipped; a
                    // purely horizontal step (5, 0) therefore gets no second attempt.
                    if (first.Length() > .0001 && first != diff)
                    {
                        List<Entity> firstColliding;
                        retValue = MoveTo(Position + first, false, ignore, out firstColliding);
                    }
                    if (!retValue && second.Length() > .0001 && second != diff)
                    {
                        List<Entity> secondColliding;
                        retValue = MoveTo(Position + second, false, ignore, out secondColliding);
                    }
                }
            }
            // Only Idle and Walk are switched, so states such as Spawn or Death are left alone. A
            // zero step counts as not moving, so a walking entity returns to Idle.
            if (this.AnimationState == AnimationState.Idle || this.AnimationState == AnimationState.Walk)
            {
                if (retValue)
                {
                    this.AnimationState = AnimationState.Walk;
                }
                else
                {
                    this.AnimationState = AnimationState.Idle;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Moves with no bounds or collision checks; the collision list is discarded.
        /// </summary>
        public void ForceMoveTo(Vector2 position)
        {
            List<Entity> ignore = null;
            MoveTo(position, true, null, out ignore);
        }
        /// <summary>
        /// With force, CanMoveTo is skipped and collidingEntities stays null. True is returned even
        /// when the position does not change, and OnPositionChanged then does not run.
        /// </summary>
        public bool MoveTo(Vector2 position, bool force, List<Entity> entitiesToCheckAgainst, out List<Entity> collidingEntities)
        {
            collidingEntities = null;
            if (force || CanMoveTo(position, entitiesToCheckAgainst, out collidingEntities))
            {
                if (Position != position)
                {
                    // The hook runs after Position is assigned, so OnPositionChanged sees the new
                    // position.
                    Position = position;
                    this.OnPositionChanged();
                }
                return true;
            }
            return false;

        }
        protected virtual void OnPositionChanged()
        {
            // This is computed from the box at the new position.
            OutOfBounds = Game.BoundingBox.Contains(this.BoundingBox) != ContainmentType.Contains;
        }
        /// <summary>
        /// Not saved. It is recomputed when an entity is restored and on each position change, so a
        /// new entity reads false until its first move.
        /// </summary>
        protected bool OutOfBounds
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike Move, this scales by raw Speed rather than Game.GetSpeedVector and leaves
        /// FacingDirection unchanged.
        /// </summary>
        public bool CanMove(Vector2 diff, List<Entity> entitiesToCheckAgainst, out List<Entity> collidingEntities)
        {
            if (diff != Vector2.Zero)
            {
                diff.Normalize();
                diff = Vector2.Multiply(diff, Speed);
            }
            return CanMoveTo(Position + diff, entitiesToCheckAgainst, out collidingEntities);
        }
        public bool CanMoveTo(Vector2 position, List<Entity> entitiesToCheckAgainst, out List<Entity> collidingEntities)
        {
            Rectangle endRect = Helpers.RectangleFromPoints(position, position + Size);
            BoundingBox endBox = Helpers.BoundingBoxFromRectangle(endRect);
            return CanMoveTo(endBox, entitiesToCheckAgainst, out collidingEntities);
        }

        protected bool CanMoveTo(BoundingBox endBox, List<Entity> entitiesToCheckAgainst, out List<Entity> collidingEntities)
        {
            if (!OutOfBounds)
            {
                // If we are attempting to move out of bounds, return nothing.
                foreach (Plane plane in Game.BoundingPlanes)
                {
                    // Only Intersecting fails, so a box lying wholly on either side of a plane
                    // passes this test.
                    if (endBox.Intersects(plane) == PlaneIntersectionType.Intersecting)
                    {
                        collidingEntities = null;
                        return false;
                    }
                }
            }
            // An incorporeal mover checks no entities, so once the bounds test passes the move
            // always succeeds.
            if (!Incorporeal)
            {
                collidingEntities = FindCollidingEntities(entitiesToCheckAgainst, endBox, this, false);
                if (collidingEntities.Count > 0)
                {
                    bool anyPermeable = false;
                    foreach (Entity entity in collidingEntities)
                    {
                        // The move is allowed when any colliding entity already overlaps the
                        // entity's current box. An entity already stuck inside another can
                        // therefore move, while an overlap with a new entity blocks the step.
                        anyPermeable = anyPermeable || EntityIntersect(this.BoundingBox, entity, false);
                    }
                    return anyPermeable;
                }
            }
            collidingEntities = null;
            return true;
        }
        protected List<Entity> FindCollidingEntities(List<Entity> entitiesToCheckAgainst, BoundingBox box, Entity ignore, bool useVisibleBounds)
        {
            return FindCollidingEntities(Game, entitiesToCheckAgainst, box, ignore, useVisibleBounds);
        }
        /// <summary>
        /// Static form that needs no entity. A null list means every entity in the game, and the
        /// ignored entity (matched by reference) and incorporeal entities are skipped.
        /// </summary>
        public static List<Entity> FindCollidingEntities(ZombieGame game, List<Entity> entitiesToCheckAgainst, BoundingBox box, Entity ignore, bool useVisibleBounds)
        {
            if (entitiesToCheckAgainst == null)
            {
                entitiesToCheckAgainst = game.Entities;
            }
            List<Entity> ret = new List<Entity>();
            foreach (Entity entity in entitiesToCheckAgainst)
            {
                if (!object.ReferenceEquals(entity, ignore) && !entity.Incorporeal)
                {
                    bool intersect = EntityIntersect(box, entity, useVisibleBounds);
                    if (intersect)
                    {
                        ret.Add(entity);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Ray form of the search, tested against each entity's visible bounds.
        /// </summary>
        protected List<Entity> FindCollidingEntities(List<Entity> entitiesToCheckAgainst, Ray ray, Entity ignore)
        {
            if (entitiesToCheckAgainst == null)
            {
                entitiesToCheckAgainst = Game.Entities;
            }
            List<Entity> ret = new List<Entity>();
            foreach (Entity entity in entitiesToCheckAgainst)
            {
                if (!object.ReferenceEquals(entity, ignore) && !entity.Incorporeal)
                {
                    bool intersect = EntityIntersect(ray, entity);
                    if (intersect)
                    {
                        ret.Add(entity);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// True if the box meets any of the entity's boxes; custom bounds take the place of both
        /// collision and visible boxes.
        /// </summary>
        protected static bool EntityIntersect(BoundingBox box, Entity entity, bool useVisibleBounds)
        {
            bool intersect = false;
            List<BoundingBox> boxesToCheck = entity.GetBounds(useVisibleBounds);
            foreach (BoundingBox entityBox in boxesToCheck)
            {
                intersect = intersect || box.Intersects(entityBox);
            }
            return intersect;

        }

        protected static bool EntityIntersect(Ray ray, Entity entity)
        {
            bool intersect = false;
            List<BoundingBox> boxesToCheck = entity.GetBounds(true);
            foreach (BoundingBox entityBox in boxesToCheck)
            {
                float? result = ray.Intersects(entityBox);
                // Hits farther than 1 along the ray are ignored, so only a bounded stretch of the
                // ray is tested.
                bool intersectBox = result != null && result.Value <= 1;
                intersect = intersect || intersectBox;
            }
            return intersect;

        }
        /// <summary>
        /// Timeout for a spawn animation that never reports completion; it does nothing once the
        /// state has left Spawn.
        /// </summary>
        private void ForceCompleteSpawn(GameTime gameTime)
        {
            if (AnimationState == AnimationState.Spawn)
            {
                AnimationCompleted();
            }
        }

        /// <summary>
        /// Every finished animation returns the entity to Idle except Death, which this path never
        /// leaves.
        /// </summary>
        public void AnimationCompleted()
        {
            if (this.AnimationState != AnimationState.Death)
            {
                this.AnimationState = AnimationState.Idle;
            }
        }

        /// <summary>
        /// Packs the shared state, the entity's runtime type and the subclasses' extra state into
        /// one SerializedEntity.
        /// </summary>
        public SerializedEntity SerializeEntity()
        {
            var extraData = new List<AdditionalSerializableEntityState>();
            SerializeEntity(extraData);
            return new SerializedEntity(_serializableState, this.GetType(), extraData.ToArray());
        }

        /// <summary>
        /// Subclasses add their AdditionalSerializableEntityState here; this base adds nothing.
        /// </summary>
        protected virtual void SerializeEntity(List<AdditionalSerializableEntityState> extraState)
        {
        }

        public override string ToString()
        {
            // Gives text such as AIWaypoint:'gate'; a null Name formats as empty quotes.
            return String.Format("{0}:'{1}'", this.GetType().Name, this.Name);
        }
    }
}
