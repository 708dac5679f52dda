/*
 * Creates short-lived effect entities (blood, bones, holes, footprints, bullet tracers, pings,
 * speech bubbles and delayed resurrection spawns) and adds them to the game. Entities are reused
 * from a stack: each Create method checks one out, configures it and passes it to
 * ZombieGame.AddEntity, and ReturnTemporaryEntity pushes an entity back for later reuse. Most
 * effects start a countdown using one of the constants below; the resurrection corpse instead gets
 * a one-off think that asks the game rules to spawn an undead. Blood and footprints are skipped
 * entirely when the save's Gore setting is off.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MustEatBrains
{
    public class TemporaryEntityCache
    {
        /// <summary>
        /// Countdown lengths handed to StartCountdown by the Create methods below.
        /// </summary>
        public const double CorpseFadeTime = 8d;
        public const double BonesFadeTime = 30d;
        public const double BloodFadeTime = 20d;
        public const double FootprintFadeTime = 8d;
        public const double HoleFadeTime = 8d;
        public const double TracerFadeTime = 0.2;
        public const double SpeechFadeTime = 2d;
        public const double FadeTime = 2d;
        private ZombieGame _game;
        /// <summary>
        /// Pool of entities waiting for reuse; it is LIFO, so the most recently returned entity is
        /// handed out first, and it grows with every return.
        /// </summary>
        private Stack<TemporaryEntity> _temporaryEntityCache = new Stack<TemporaryEntity>();

        public TemporaryEntityCache(ZombieGame game)
        {
            _game = game;
        }

        #region API
        /// <summary>
        /// Returns before checking anything out when Gore is off, so no pooled entity is consumed;
        /// this is the only Create method that sets EntityClass to Blood.
        /// </summary>
        public void CreateBlood(GameTime gameTime, Rectangle rectangle)
        {
            if (!_game.Save.Gore)
                return;
            TemporaryEntity temp = CheckOutTemporaryEntity();
            temp.EntityClass = EntityClass.Blood;
            temp.Name = "Blood";
            temp.StartCountdown(gameTime, BloodFadeTime, true);
            temp.Painter = new TextureEntityPainter(TextureId.BloodSplatters, StyleId.BloodColor);
            temp.Incorporeal = true;
            // Size and top-left position are copied from rectangle, as in the bones, hole and
            // footprint methods.
            temp.Size = Helpers.RectangleSize(rectangle);
            temp.ForceMoveTo(Helpers.RectangleTopLeft(rectangle));
            temp.PaintOrder = PaintOrder.Decals;
            _game.AddEntity(temp);
        }
        /// <summary>
        /// Has no Gore check, so bones appear even when blood and footprints are suppressed.
        /// </summary>
        public void CreateBones(GameTime gameTime, Rectangle rectangle)
        {
            TemporaryEntity temp = CheckOutTemporaryEntity();
            temp.StartCountdown(gameTime, BonesFadeTime, true);
            temp.Name = "Bones";
            temp.Painter = new TextureEntityPainter(TextureId.Bones, StyleId.EntityColor);
            temp.Incorporeal = true;
            temp.Size = Helpers.RectangleSize(rectangle);
            temp.ForceMoveTo(Helpers.RectangleTopLeft(rectangle));
            temp.PaintOrder = PaintOrder.Scenery;
            _game.AddEntity(temp);
        }
        public void CreateHole(GameTime gameTime, Rectangle rectangle)
        {
            TemporaryEntity temp = CheckOutTemporaryEntity();
            temp.StartCountdown(gameTime, HoleFadeTime, true);
            temp.Name = "Hole";
            temp.Painter = new TextureEntityPainter(TextureId.Holes, StyleId.SceneryColor);
            temp.Incorporeal = true;
            temp.Size = Helpers.RectangleSize(rectangle);
            temp.ForceMoveTo(Helpers.RectangleTopLeft(rectangle));
            temp.PaintOrder = PaintOrder.Scenery;
            _game.AddEntity(temp);
        }
        /// <summary>
        /// The left flag picks both the texture and the name, giving FP:L or FP:R; facingDirection
        /// is stored on the entity.
        /// </summary>
        public void CreateFootprint(GameTime gameTime, Rectangle rectangle, Vector2 facingDirection, bool left,
            float fade)
        {
            if (!_game.Save.Gore)
                return;
            TemporaryEntity temp = CheckOutTemporaryEntity();
            temp.StartCountdown(gameTime, FootprintFadeTime, true);
            temp.Name = "FP:" + (left ? "L" : "R");
            temp.FacingDirection = facingDirection;
            TextureId fp = left ? TextureId.FootprintLeft : TextureId.FootprintRight;
            temp.Painter = new TextureEntityPainter(fp, StyleId.BloodColor, true);
            temp.Incorporeal = true;
            temp.Size = Helpers.RectangleSize(rectangle);
            temp.ForceMoveTo(Helpers.RectangleTopLeft(rectangle));
            temp.PaintOrder = PaintOrder.Decals;
            _game.AddEntity(temp);
        }
        /// <summary>
        /// The entity's bounds are the axis-aligned box around the segment, while FacingDirection
        /// keeps the start-to-end vector. Example: start (10,50) and end (40,20) give position
        /// (10,20), size (30,30) and FacingDirection (30,-30); a purely horizontal or vertical shot
        /// gives zero height or width.
        /// </summary>
        public void CreateBulletTracer(GameTime gameTime, Vector2 start, Vector2 end)
        {
            TemporaryEntity temp = CheckOutTemporaryEntity();
            temp.StartCountdown(gameTime, TracerFadeTime, false);
            temp.Name = "Tracer";
            temp.PaintOrder = PaintOrder.Effects;
            TextureId texture = Helpers.RandomLessThan(0.5) ? TextureId.Bullet1 : TextureId.Bullet2;
            // Line thickness is the chosen texture's pixel height times DrawScale; for example, a
            // texture 4 pixels high at DrawScale 2 gives 8.
            float scale = _game.GameContent.GetTexture(texture).Texture.Height;
            scale *= _game.DrawScale;
            temp.Painter = new LineEntityPainter(texture, start, end, Styles.GetColor(StyleId.EntityColor), scale);
            temp.Incorporeal = true;
            Vector2 trueStart = new Vector2(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y));
            Vector2 trueEnd = new Vector2(Math.Max(start.X, end.X), Math.Max(start.Y, end.Y));
            temp.FacingDirection = end - start;
            temp.Size = (trueEnd - trueStart);
            temp.ForceMoveTo(trueStart);
            _game.AddEntity(temp);
        }
        /// <summary>
        /// The ping's lifetime is the literal 1 rather than one of the constants, and it uses the
        /// five-argument StartCountdown overload.
        /// </summary>
        public void CreatePing(GameTime gameTime, Rectangle rectangle)
        {
            TemporaryEntity temp = CheckOutTemporaryEntity();
            temp.StartCountdown(gameTime, 1f, false, true, null);
            temp.Name = "Ping";
            temp.Painter = new FlipbookEntityPainter(AnimationId.Ping, StyleId.EntityColor);
            temp.Incorporeal = true;
            temp.Size = new Vector2(rectangle.Width, rectangle.Height);
            temp.ForceMoveTo(Helpers.RectangleTopLeft(rectangle));
            temp.PaintOrder = PaintOrder.Effects;
            _game.AddEntity(temp);
        }
        /// <summary>
        /// Sets no painter and no countdown; it only takes source's size and position and passes
        /// SetTempThink a time ten seconds past the current total game time.
        /// </summary>
        public void CreateResurrectionCorpse(GameTime gameTime, Entity source, string name)
        {
            TemporaryEntity temp = CheckOutTemporaryEntity();
            temp.Name = name;
            temp.Incorporeal = true;
            temp.PaintOrder = PaintOrder.Characters;
            temp.SetTempThink(OneTimeSpawnThink, gameTime.TotalGameTime + TimeSpan.FromSeconds(10));
            temp.Size = source.Size;
            temp.ForceMoveTo(source.Position);
            _game.AddEntity(temp);
        }
        /// <summary>
        /// Passes the corpse, Faction.Undead and the corpse's name to Rules.Spawn and removes the
        /// corpse only when Spawn succeeds; on failure it stays in the game. In both cases the
        /// delay from Spawn is returned.
        /// </summary>
        private double OneTimeSpawnThink(GameTime gameTime, Entity entity)
        {
            double delay;
            if (_game.Rules.Spawn(gameTime, entity, Faction.Undead, entity.Name, out delay))
            {
                entity.RemoveFromGame(gameTime);
                return delay;
            }
            return delay;
        }
        /// <summary>
        /// The flipbook painter draws the bubble and the overlay painter draws the texture with
        /// _fitToConstraint set. parentTLFeet.Y is minus the distance from the parent's position up
        /// to its visual top: a parent at Y 200 with a visual top of 150 gives (0,-50), so the
        /// follow offset is (10,-120), adding the bubble's height of 50 and a gap of 20.
        /// </summary>
        public void CreateSpeechBubble(GameTime gameTime, Entity parent, TextureId texture)
        {
            Rectangle parentRect = parent.BoundingRectangle;
            Vector2 parentTLFeet = new Vector2(0, -(parent.Position.Y - parent.VisualRectangle.Top));
            TemporaryEntity temp = CheckOutTemporaryEntity();
            temp.EntityClass = EntityClass.Unknown;
            temp.Name = "Speech" + texture.ToString();
            temp.StartCountdown(gameTime, SpeechFadeTime, false);
            temp.OverlayPainter = new TextureEntityPainter(texture, StyleId.HUDText);
            ((TextureEntityPainter)temp.OverlayPainter)._fitToConstraint = true;
            temp.Painter = new FlipbookEntityPainter(AnimationId.Speech, StyleId.HUDText);
            temp.PaintOrder = PaintOrder.Effects;
            temp.Incorporeal = true;
            temp.Size = new Vector2(50, 50);
            // The starting position is the parent's bounding top-left; SetFollow then supplies the
            // offset used while it follows the parent.
            temp.ForceMoveTo(Helpers.RectangleTopLeft(parentRect));
            temp.SetFollow(parent, new Vector2(parentTLFeet.X + 10, parentTLFeet.Y - temp.Size.Y - 20));
            _game.AddEntity(temp);
        }
        #endregion

        /// <summary>
        /// Reused entities keep any properties from their previous use apart from EntityClass and
        /// what TemporaryEntity clears on removal (painters, think, follow and fade), so every
        /// Create method must set all other fields it relies on.
        /// </summary>
        private TemporaryEntity CheckOutTemporaryEntity()
        {
            // Pops the most recently returned entity when the pool holds any, and constructs a new
            // one otherwise; a new entity needs no EntityClass reset.
            if (_temporaryEntityCache.Count > 0)
            {
                TemporaryEntity temp = _temporaryEntityCache.Pop();
                temp.EntityClass = EntityClass.Unknown;
                return temp;
            }
            else
            {
                return new TemporaryEntity(_game);
            }
        }

        /// <summary>
        /// There is no duplicate check, so an entity pushed twice is handed out twice.
        /// </summary>
        public void ReturnTemporaryEntity(TemporaryEntity entity)
        {
            _temporaryEntityCache.Push(entity);
        }
    }
}
