/*
 * Loads the game's sprite frames, animations and fonts and answers lookups for them by texture id
 * or animation id. LoadContent must run first. It reads embedded XML indexes of frame descriptions
 * and loads each listed texture through the game's content manager. It turns each image's offset
 * inside its uncropped canvas into normalized margins, then groups frames into flipbooks per
 * animation state and, for characters, per facing direction. The results go into four instance
 * dictionaries, which GetTexture, GetTextures and GetFlipbook read. The public static overloads
 * take delegates for the stream source, the post-processing of descriptions and texture loading,
 * so the same pipeline can run against whatever asset source a caller supplies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using MustEatBrains;

using TextureId = MustEatBrains.TextureId;

namespace MustEatBrains {
    /// <summary>
    /// Owns every loaded asset table; nothing is filled until LoadContent is called, so lookups
    /// made before then return null.
    /// </summary>
    public class Content {
        /// <summary>
        /// Assembly used for manifest resource lookups, filled lazily on the first
        /// GetEmbeddedResource call and then shared by all instances.
        /// </summary>
        static Assembly s_assembly;
        /// <summary>
        /// Single frames keyed by texture id; GetTexture checks this table before falling back to
        /// Frames.
        /// </summary>
        Dictionary<TextureId, Frame> Frame;
        /// <summary>
        /// Frame lists keyed by texture id, used for variants and for indexed or chosen picks in
        /// the GetTexture overloads.
        /// </summary>
        Dictionary<TextureId, List<Frame>> Frames;

        /// <summary>
        /// Non-character flipbooks; GetFlipbook returns these without regard to state or direction.
        /// </summary>
        Dictionary<AnimationId, Flipbook> Flipbook;

        // Animations

        Dictionary<AnimationId, Dictionary<AnimationState, Dictionary<Direction, Flipbook>>> CharacterFlipbook;

        /// <summary>
        /// Only creates the empty tables; fonts stay null and the tables stay empty until
        /// LoadContent runs.
        /// </summary>
        public Content(ZombieGame game) {
            Game = game;
            Frames = new Dictionary<TextureId, List<Frame>>();
            Frame = new Dictionary<TextureId, Frame>();
            Flipbook = new Dictionary<AnimationId, Flipbook>();

            CharacterFlipbook = new Dictionary<AnimationId, Dictionary<AnimationState, Dictionary<Direction, Flipbook>>>();
        }

        public ZombieGame Game {
            get;
            private set;
        }

        public SpriteFont Font {
            get;
            private set;
        }

        public SpriteFont LargeFont {
            get;
            private set;
        }

        public SpriteFont TitleFont {
            get;
            private set;
        }


        /// <summary>
        /// Each character gets its own state-by-direction table before AttachDirectionAnimation is
        /// called, since that method only adds inner entries to the table it is given.
        /// </summary>
        public void LoadContent() {

            CharacterFlipbook[AnimationId.Zombie] = new Dictionary<AnimationState, Dictionary<Direction, Flipbook>>();
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("Zombie.East.Frames.npng", "Zombie/East/"),
                                                    "Zombie.East.Animations.xml"),
                                     Direction.Right,
                                     CharacterFlipbook[AnimationId.Zombie]);
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("Zombie.North.Frames.npng", "Zombie/North/"),
                                                    "Zombie.North.Animations.xml"),
                                     Direction.Up,
                                     CharacterFlipbook[AnimationId.Zombie]);
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("Zombie.South.Frames.npng", "Zombie/South/"),
                                                    "Zombie.South.Animations.xml"),
                                     Direction.Down,
                                     CharacterFlipbook[AnimationId.Zombie]);

            CharacterFlipbook[AnimationId.FatZombie] = new Dictionary<AnimationState, Dictionary<Direction, Flipbook>>();
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("FatZombie.East.Frames.npng", "FatZombie/East/"),
                                                    "FatZombie.East.Animations.xml"),
                                     Direction.Right,
                                     CharacterFlipbook[AnimationId.FatZombie]);
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("FatZombie.North.Frames.npng", "FatZombie/North/"),
                                                    "FatZombie.North.Animations.xml"),
                                     Direction.Up,
                                     CharacterFlipbook[AnimationId.FatZombie]);
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("FatZombie.South.Frames.npng", "FatZombie/South/"),
                                                    "FatZombie.South.Animations.xml"),
                                     Direction.Down,
                                     CharacterFlipbook[AnimationId.FatZombie]);
            // Fat zombies take the regular zombie's spawn flipbooks for all three directions, so
            // the Zombie block above must run first. These lines index the FatZombie Spawn entry
            // that AttachDirectionAnimation created and replace whatever the FatZombie XML gave
            // for that state, leaving the same Flipbook objects shared by both characters.
            CharacterFlipbook[AnimationId.FatZombie][AnimationState.Spawn][Direction.Up] = CharacterFlipbook[AnimationId.Zombie][AnimationState.Spawn][Direction.Up];
            CharacterFlipbook[AnimationId.FatZombie][AnimationState.Spawn][Direction.Down] = CharacterFlipbook[AnimationId.Zombie][AnimationState.Spawn][Direction.Down];
            CharacterFlipbook[AnimationId.FatZombie][AnimationState.Spawn][Direction.Right] = CharacterFlipbook[AnimationId.Zombie][AnimationState.Spawn][Direction.Right];

            CharacterFlipbook[AnimationId.HatMan] = new Dictionary<AnimationState, Dictionary<Direction, Flipbook>>();
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("HatMan.East.Frames.npng", "HatMan/East/"),
                                                    "HatMan.East.Animations.xml"),
                                     Direction.Right,
                                     CharacterFlipbook[AnimationId.HatMan]);
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("HatMan.North.Frames.npng", "HatMan/North/"),
                                                    "HatMan.North.Animations.xml"),
                                     Direction.Up,
                                     CharacterFlipbook[AnimationId.HatMan]);
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("HatMan.South.Frames.npng", "HatMan/South/"),
                                                    "HatMan.South.Animations.xml"),
                                     Direction.Down,
                                     CharacterFlipbook[AnimationId.HatMan]);

            // Only an east-facing set is loaded here, so GetFlipbook for DressWoman with
            // Direction.Up or Direction.Down finds no direction key and returns null; OldMan below
            // has the same limit.
            CharacterFlipbook[AnimationId.DressWoman] = new Dictionary<AnimationState, Dictionary<Direction, Flipbook>>();
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("DressWoman.East.Frames.npng", "DressWoman/East/"),
                                                    "DressWoman.East.Animations.xml"),
                                     Direction.Right,
                                     CharacterFlipbook[AnimationId.DressWoman]);

            CharacterFlipbook[AnimationId.OldMan] = new Dictionary<AnimationState, Dictionary<Direction, Flipbook>>();
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("OldMan.East.Frames.npng", "OldMan/East/"),
                                                    "OldMan.East.Animations.xml"),
                                     Direction.Right,
                                     CharacterFlipbook[AnimationId.OldMan]);

            CharacterFlipbook[AnimationId.ToughGirl] = new Dictionary<AnimationState, Dictionary<Direction, Flipbook>>();
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("ToughGirl.East.Frames.npng", "ToughGirl/East/"),
                                                    "ToughGirl.East.Animations.xml"),
                                     Direction.Right,
                                     CharacterFlipbook[AnimationId.ToughGirl]);
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("ToughGirl.North.Frames.npng", "ToughGirl/North/"),
                                                    "ToughGirl.North.Animations.xml"),
                                     Direction.Up,
                                     CharacterFlipbook[AnimationId.ToughGirl]);
            AttachDirectionAnimation(LoadAnimations(LoadOffsetFrames("ToughGirl.South.Frames.npng", "ToughGirl/South/"),
                                                    "ToughGirl.South.Animations.xml"),
                                     Direction.Down,
                                     CharacterFlipbook[AnimationId.ToughGirl]);

            // A 1x1 white texture serves as TextureId.Empty. It is created on Game.GraphicsDevice,
            // which therefore has to exist before LoadContent is called.
            var whiteTexture = new Texture2D(Game.GraphicsDevice, 1, 1);
            whiteTexture.SetData(new[] { Color.White });
            Frame[TextureId.Empty] = new Frame(whiteTexture);

            Frame[TextureId.OverlayGradient] = LoadFrame("UI/OverlayGradient");
            Frame[TextureId.QuarterGradient] = LoadFrame("UI/QuarterGradient");
            Frame[TextureId.Bullets] = LoadFrame("UI/Bullets");
            Frame[TextureId.NoHealth] = LoadFrame("UI/NoHealth");
            Frame[TextureId.AddHealth] = LoadFrame("UI/AddHealth");
            Frame[TextureId.NoBullets] = LoadFrame("UI/NoBullets");
            Frame[TextureId.AddBullets] = LoadFrame("UI/AddBullets");
            Frame[TextureId.NoScore] = LoadFrame("UI/NoScore");

            // Weapon frames are picked by their position in the sheet index, so the index must
            // list at least 13 frames, and reordering it changes which picture each TextureId
            // gets. Frames at the other positions are not stored in any table.
            var weapons = LoadFrames("Other.Weapons.npng", "Weapons/");
            foreach(var w in weapons) {
                w.PositionAdjust = Game.StandardLivingEntityCollisionMargins;
            }
            Frame[TextureId.Supplies] = weapons[0];
            Frame[TextureId.Medkit] = weapons[1];
            Frame[TextureId.Revolver] = weapons[7];
            Frame[TextureId.Rifle] = weapons[9];
            Frame[TextureId.AssaultRifle] = weapons[11];
            Frame[TextureId.Shotgun] = weapons[12];

            var uiWeapons = LoadFrames("Other.UIWeapons.npng", "UI/Weapons/");
            foreach(var w in uiWeapons) {
                // UI weapon frames get margins from a 150x150 box centered on the image; a 300x150
                // image gives ratio (2, 1) and margins (-1, -0.5, 1, 0.5).
                w.PositionAdjust = GetContentMargins(new Point((int)w.OriginalSize.X, (int)w.OriginalSize.Y), new Point(150, 150), new Vector2(0.5f, 0.5f));
            }
            Frame[TextureId.UIRevolver] = uiWeapons[7];
            Frame[TextureId.UIRifle] = uiWeapons[9];
            Frame[TextureId.UIAssaultRifle] = uiWeapons[11];
            Frame[TextureId.UIShotgun] = uiWeapons[12];

            // Visual Debug graphics
            Frame[TextureId.Circle] = LoadFrame("Debug/Circle");
            // Three name arguments select the params overload, which makes one Frame per content
            // name through the single-argument Frame constructor.
            Frames[TextureId.Line] = LoadFrames("Debug/Line1", "Debug/Line2", "Debug/Line3");

            // The bool handed to Flipbook sits in the same position as animation.Loop in
            // CreateFlipbookFromAnimationDescription; Ping gets false there and the others get
            // true.
            Flipbook[AnimationId.Ping] = new Flipbook(Game, LoadFrames("Other.Ping.npng", "Ping/"), false);
            Flipbook[AnimationId.Triangle] = new Flipbook(Game, LoadFrames("Other.Triangle.npng", "Triangle/"), true);
            Flipbook[AnimationId.Speech] = new Flipbook(Game, LoadFrames("Other.Speech.npng", "Speech/"), true);
            // PositionAdjust is set on the flipbook's frames after construction; Ping uses a
            // centered 100x100 box.
            foreach (var p in Flipbook[AnimationId.Ping].Frames) {
                p.PositionAdjust = GetContentMargins(new Point((int)p.OriginalSize.X, (int)p.OriginalSize.Y), new Point(100, 100), new Vector2(0.5f, 0.5f));
            }
            foreach (var s in Flipbook[AnimationId.Speech].Frames) {
                // Speech frames use their own size as the box, so the ratio is (1, 1) and only the
                // anchor matters: (0.5, 0.1) yields (-0.5, -0.1, 0.5, 0.9).
                s.PositionAdjust = GetContentMargins(new Point((int)s.OriginalSize.X, (int)s.OriginalSize.Y), new Point((int)s.OriginalSize.X, (int)s.OriginalSize.Y), new Vector2(0.5f, 0.1f));
            }

            Frames[TextureId.Bullet1] = LoadFrames("Bullet/Bullet1Start",
                                                   "Bullet/Bullet1Middle",
                                                   "Bullet/Bullet1End");
            Frames[TextureId.Bullet2] = LoadFrames("Bullet/Bullet2Start",
                                                   "Bullet/Bullet2Middle",
                                                   "Bullet/Bullet2End");
            Frames[TextureId.BloodSplatters] = LoadFrames("Other.Blood.npng", "Blood/");
            Frames[TextureId.Bones] = LoadFrames("Other.Bones.npng", "Bones/");
            Frames[TextureId.Tombstones] = LoadFrames("Other.Tombstones.npng", "Tombstones/");
            Frames[TextureId.Brains] = LoadFrames("Other.Brain.npng", "Brain/");
            Frames[TextureId.Numbers] = LoadFrames("Other.Numbers.npng", "Numbers/");
            Frames[TextureId.Shadows] = LoadFrames("Other.Shadows.npng", "Shadows/");

            Frames[TextureId.Grass] = LoadFrames("Other.Grass.npng", "Grass/");
            Frames[TextureId.WoodFloor] = LoadFrames("Other/WoodFloor1");
            Frames[TextureId.Holes] = LoadFrames("Other.Holes.npng", "Holes/");
            Flipbook[AnimationId.Sparks] = new Flipbook(Game, LoadFrames("Other.Sparks.npng", "Sparks/"), true);
            Flipbook[AnimationId.Heart] = new Flipbook(Game, LoadFrames("Other.Heart.npng", "Heart/"), true);
            Flipbook[AnimationId.HeartCartoon] = new Flipbook(Game, LoadFrames("Other.SimpleHeart.npng", "SimpleHeart/"), true);
            // The HeartCartoon texture list is read from the flipbook built on the line above, so
            // both lookups reach the same frames and that flipbook must be created first.
            Frames[TextureId.HeartCartoon] = this.Flipbook[AnimationId.HeartCartoon].Frames;

            Frames[TextureId.SmallPlants] = LoadFrames("Scenery.Small.npng", "Scenery/SmallPlants/");
            Frames[TextureId.MediumPlants] = LoadFrames("Scenery.Medium.npng", "Scenery/MediumPlants/");
            Frames[TextureId.LargePlants] = LoadFrames("Scenery.Large.npng", "Scenery/LargePlants/");
            Frames[TextureId.Trees] = LoadFrames("Scenery.Trees.npng", "Scenery/Trees/");

            // Scenery uses a 40x20 box anchored at (0.5, 0.9). An 80x100 image gives ratio (2, 5)
            // and margins (-1, -4.5, 1, 0.5), so most of the image lies above the anchor.
            foreach(var f in Frames[TextureId.SmallPlants]) {
                f.PositionAdjust = GetContentMargins(new Point((int)f.OriginalSize.X, (int)f.OriginalSize.Y), new Point(40, 20), new Vector2(0.5f, 0.9f));
            }
            foreach(var f in Frames[TextureId.MediumPlants]) {
                f.PositionAdjust = GetContentMargins(new Point((int)f.OriginalSize.X, (int)f.OriginalSize.Y), new Point(40, 20), new Vector2(0.5f, 0.9f));
            }
            foreach(var f in Frames[TextureId.LargePlants]) {
                f.PositionAdjust = GetContentMargins(new Point((int)f.OriginalSize.X, (int)f.OriginalSize.Y), new Point(40, 20), new Vector2(0.5f, 0.9f));
            }
            foreach(var f in Frames[TextureId.Trees]) {
                f.PositionAdjust = GetContentMargins(new Point((int)f.OriginalSize.X, (int)f.OriginalSize.Y), new Point(40, 20), new Vector2(0.5f, 0.9f));
            }
            // Ground decals share the standard living-entity margins with character frames.
            foreach(var f in Frames[TextureId.Bones]) {
                f.PositionAdjust = Game.StandardLivingEntityCollisionMargins;
            }
            foreach(var f in Frames[TextureId.BloodSplatters]) {
                f.PositionAdjust = Game.StandardLivingEntityCollisionMargins;
            }
            foreach(var f in Frames[TextureId.Shadows]) {
                f.PositionAdjust = Game.StandardLivingEntityCollisionMargins;
            }
            foreach(var f in Frames[TextureId.Holes]) {
                f.PositionAdjust = Game.StandardLivingEntityCollisionMargins;
            }
            var footprints = LoadFrames("Other.Footprints.npng", "Footprints/");
            // Footprints are split by position: frames 0–2 form the left set and 3–5 the right, so
            // the sheet needs at least six frames, and any beyond those are not stored.
            Frames[TextureId.FootprintLeft] = new List<Frame> { footprints[0], footprints[1], footprints[2] };
            Frames[TextureId.FootprintRight] = new List<Frame> { footprints[3], footprints[4], footprints[5] };

            Frame[TextureId.Background] = LoadFrame("Other/Background");

            Frame[TextureId.Wall] = LoadFrame("Other/Building");
            Frame[TextureId.Roof] = LoadFrame("Other/Roof");
            Frame[TextureId.Ping] = LoadFrame("Other/Ping");

            // Door and window walls point at the same Frame instance as the plain wall, so a
            // change to PositionAdjust or any other member on one shows up in all three.
            Frame[TextureId.WallWithDoor] = Frame[TextureId.Wall];
            Frame[TextureId.WallWithWindow] = Frame[TextureId.Wall];

            var horizon = LoadFrames("Other.Horizon.npng", "Horizon/");
            // Horizon and its base are the first two frames of one sheet, in that order.
            Frame[TextureId.Horizon] = horizon[0];
            Frame[TextureId.HorizonBase] = horizon[1];

            // Fonts load through the game's content manager; until this line runs the three font
            // properties are null.
            Font = Game.Content.Load<SpriteFont>("FontTypeMedium");
            LargeFont = Game.Content.Load<SpriteFont>("FontTypeLarge");
            TitleFont = Game.Content.Load<SpriteFont>("FontTitle");
        }

        /// <summary>
        /// Expresses an image's extent around an anchor point in multiples of a collision box.
        /// Ratio is image size over box size, and the result is (-ratio.X * anchor.X, -ratio.Y *
        /// anchor.Y, ratio.X * (1 - anchor.X), ratio.Y * (1 - anchor.Y)). For example, a 300x150
        /// image, a 150x150 box and anchor (0.5, 0.5) give (-1, -0.5, 1, 0.5). A zero box dimension
        /// divides by zero, producing infinite or NaN components.
        /// </summary>
        public static Vector4 GetContentMargins(Point originalSize, Point collisionSize, Vector2 orientation) {
            Vector2 ratio = new Vector2((float)originalSize.X / collisionSize.X, (float)originalSize.Y / collisionSize.Y);
            return new Vector4(ratio.X * -orientation.X, ratio.Y * -orientation.Y, ratio.X * (1 - orientation.X), ratio.Y * (1 - orientation.Y));
        }


        /// <summary>
        /// Looks only in the list table: TextureId.Null and ids with no list entry both return
        /// null, and ids stored only as single frames are not found here.
        /// </summary>
        public List<Frame> GetTextures(TextureId id) {
            switch(id) {
                case TextureId.Null:
                    return null;
                default:
                    if(Frames.ContainsKey(id)) {
                        return Frames[id];
                    } else {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Checks the single-frame table first and hands a list to Helpers.RandomTexture only when
        /// no single frame exists, so an id present in both tables always yields the single frame.
        /// </summary>
        public Frame GetTexture(TextureId id) {
            switch(id) {
                case TextureId.Null:
                    return null;
                default:
                    if(Frame.ContainsKey(id)) {
                        return Frame[id];
                    } else {
                        var textureList = GetTextures(id);
                        if(textureList != null) {
                            return Helpers.RandomTexture(textureList);
                        } else {
                            return null;
                        }
                    }
            }
        }

        /// <summary>
        /// Picks a list entry by wrapping the index: with three frames, index 7 gives 7 % 3 = 1.
        /// The index must be non-negative and the list non-empty, since a zero count makes the
        /// modulo throw. Ids without a list fall back to GetTexture(id), which ignores the index.
        /// </summary>
        public Frame GetTexture(TextureId id, int index) {
            var textureList = GetTextures(id);
            if(textureList != null) {
                // Reusing one index per entity keeps the chosen variant stable across calls.
                return textureList[index % textureList.Count];
            } else {
                return GetTexture(id);
            }
        }

        /// <summary>
        /// Non-character ids ignore the idle/right defaults; characters get their idle, east-facing
        /// flipbook.
        /// </summary>
        public Flipbook GetFlipbook(AnimationId id) {
            return GetFlipbook(id, AnimationState.Idle, Direction.Right);
        }

        /// <summary>
        /// Resolves a flipbook in three levels. Character tables win, then the plain flipbook
        /// table, then null.
        /// </summary>
        public Flipbook GetFlipbook(AnimationId id, AnimationState state, Direction direction) {
            Dictionary<AnimationState, Dictionary<Direction, Flipbook>> stateDirectionFlipbook = null;
            if(CharacterFlipbook.ContainsKey(id)) {
                stateDirectionFlipbook = CharacterFlipbook[id];
            } else {
                // Plain flipbooks return here, before any state or direction is looked at.
                if(Flipbook.ContainsKey(id)) {
                    return Flipbook[id];
                }
            }
            if(stateDirectionFlipbook == null) return null;

            // Only a state missing as a key falls back to Idle. A state that is present but was
            // absent from the XML maps to null flipbooks and is returned as null, not as Idle. If
            // Idle is also missing as a key, the next line throws KeyNotFoundException.
            if(!stateDirectionFlipbook.ContainsKey(state)) state = AnimationState.Idle;
            Dictionary<Direction, Flipbook> directionFlipbook = stateDirectionFlipbook[state];
            if(directionFlipbook == null) return null;
            // A missing direction returns null instead of falling back, which is what happens for
            // characters loaded with only an east set.
            if(!directionFlipbook.ContainsKey(direction)) return null;
            return directionFlipbook[direction];
        }

        /// <summary>
        /// Builds a flipbook from descriptions and multiplies every frame duration by durationScale
        /// (0.1 s with scale 2 becomes 0.2 s). It also gives each frame the standard living-entity
        /// margins. The loop flag is set through the property, not the constructor.
        /// </summary>
        public static Flipbook CreateOffsetFlipbook(ZombieGame game, FrameDescription[] frameDescriptions, double durationScale, bool loop, LoadTextureDelegate loadDelegate) {
            Frame[] frames = LoadFrames(frameDescriptions, loadDelegate);
            var ret = new Flipbook(game);
            ret.Loop = loop;
            ret.Frames = new List<Frame>(frames);
            foreach(var f in ret.Frames) {
                // Durations arrive from the descriptions in seconds and are scaled after the
                // frames are built, so the description objects themselves keep their original
                // values.
                f.Duration = TimeSpan.FromSeconds(f.Duration.TotalSeconds * durationScale);
                f.PositionAdjust = game.StandardLivingEntityCollisionMargins;
            }
            return ret;
        }

        /// <summary>
        /// Reads the descriptions from an index stream, divides each duration by speed (0.1 s at
        /// speed 2 becomes 0.05 s) and prefixes each image name. It then delegates with a scale of
        /// 1.0 so the timing is not changed twice. A speed of zero yields infinite durations, which
        /// TimeSpan.FromSeconds rejects.
        /// </summary>
        public static Flipbook CreateOffsetFlipbook(ZombieGame game, string assetIndexName, double speed, bool loop, string assetPrefix, GetAssetStream streamDelegate, PostProcessFrameDescriptions postProcessDelegate, LoadTextureDelegate loadDelegate) {
            var frames = Content.LoadFrameDescriptions(assetIndexName, streamDelegate, postProcessDelegate);
            foreach(var f in frames) {
                f.Duration = f.Duration / speed;
                // The prefix is applied after postProcessDelegate has run inside
                // LoadFrameDescriptions, so a step like RemoveExtensions never sees the folder
                // part.
                f.Image = assetPrefix + f.Image;
            }
            return Content.CreateOffsetFlipbook(game, frames, 1.0, loop, loadDelegate);
        }


        /// <summary>
        /// Resolves a full manifest resource name in the executing assembly; the result is null
        /// when no resource has that name, and callers must check it.
        /// </summary>
        public static Stream GetEmbeddedResource(string resourceNameWithType) {
            if(s_assembly == null) {
                s_assembly = Assembly.GetExecutingAssembly();
            }
            return s_assembly.GetManifestResourceStream(resourceNameWithType);
        }

        /// <summary>
        /// Matches LoadTextureDelegate so the static loaders can pull textures from this game's
        /// content manager.
        /// </summary>
        Texture2D LoadTextureFromGameContent(string name) {
            return Game.Content.Load<Texture2D>(name);
        }

        Frame LoadFrame(string name) {
            var tex = Game.Content.Load<Texture2D>(name);
            return new Frame(tex);
        }

        /// <summary>
        /// Builds a frame with explicit normalized margins, a duration given in seconds, and the
        /// uncropped size.
        /// </summary>
        Frame LoadFrame(string name, Vector4 margins, float duration, Vector2 originalSize) {
            var tex = Game.Content.Load<Texture2D>(name);
            return new Frame(tex, margins, TimeSpan.FromSeconds(duration), originalSize);
        }

        /// <summary>
        /// Calls with exactly two string arguments bind to LoadFrames(assetIndexName, assetPrefix)
        /// instead, since C# prefers the non-params overload, so a pair of content names cannot be
        /// loaded through this method.
        /// </summary>
        List<Frame> LoadFrames(params string[] names) {
            List<Frame> frames = new List<Frame>();
            foreach (string name in names) {
                var tex = Game.Content.Load<Texture2D>(name);
                frames.Add(new Frame(tex));
            }
            return frames;
        }

        /// <summary>
        /// Converts descriptions to frames one-to-one, loading each image through loadDelegate and
        /// keeping the description's duration and uncropped size.
        /// </summary>
        static Frame[] LoadFrames(FrameDescription[] frameDescriptions, LoadTextureDelegate loadDelegate) {
            Frame[] ret = new Frame[frameDescriptions.Length];
            for(int i = 0; i < frameDescriptions.Length; i++) {
                var f = frameDescriptions[i];
                var originalSize = f.OriginalSize;
                var tex = loadDelegate(f.Image);
                // Margins are the gaps between the cropped texture and its uncropped canvas, in
                // the order left, top, right, bottom. The right and bottom gaps are canvas size
                // minus texture size minus offset.
                Vector4 margins = new Vector4(f.Offset.X, f.Offset.Y, originalSize.X - tex.Width - f.Offset.X, originalSize.Y - tex.Height - f.Offset.Y);
                // Normalizing by the canvas size makes the margins fractions. A 100x80 canvas
                // holding a 60x40 texture at (10, 20) gives (10, 20, 30, 20) / (100, 80, 100, 80)
                // = (0.1, 0.25, 0.3, 0.25). A zero canvas size produces infinite or NaN margins.
                margins /= new Vector4(originalSize.X, originalSize.Y, originalSize.X, originalSize.Y);
                ret[i] = new Frame(tex, margins, TimeSpan.FromSeconds(f.Duration), f.OriginalSize);
            }
            return ret;
        }

        /// <summary>
        /// These delegates let the static loaders run against any asset source. One opens an asset
        /// by name, one edits descriptions in place before prefixing, and one loads a texture by
        /// final name.
        /// </summary>
        public delegate Stream GetAssetStream(string assetName);
        public delegate void PostProcessFrameDescriptions(FrameDescription[] frames);
        public delegate Texture2D LoadTextureDelegate(string name);

        /// <summary>
        /// Order matters: the descriptions are post-processed first, and only then prefixed and
        /// loaded. For example, "walk01.png" becomes "walk01" and then "Zombie/East/walk01".
        /// </summary>
        public static Frame[] LoadFrames(string assetIndexName, string assetPrefix, GetAssetStream streamDelegate, PostProcessFrameDescriptions postProcessDelegate, LoadTextureDelegate loadDelegate) {
            var frames = LoadFrameDescriptions(assetIndexName, streamDelegate, postProcessDelegate);
            foreach(var f in frames) {
                f.Image = assetPrefix + f.Image;
            }

            return LoadFrames(frames, loadDelegate);
        }

        /// <summary>
        /// Wires the generic loader to this game's sources: embedded resources for the index,
        /// RemoveExtensions for cleanup, and the content manager for textures.
        /// </summary>
        List<Frame> LoadFrames(string assetIndexName, string assetPrefix) {
            var frames = LoadFrames(assetIndexName,
                                    assetPrefix,
                                    GetEmbeddedAssetStream,
                                    RemoveExtensions,
                                    LoadTextureFromGameContent);

            return new List<Frame>(frames);
        }

        /// <summary>
        /// Same as LoadFrames, but stamps every frame with the standard living-entity margins;
        /// character frames go through this path.
        /// </summary>
        List<Frame> LoadOffsetFrames(string assetIndexName, string assetPrefix) {
            var ret = LoadFrames(assetIndexName, assetPrefix);
            foreach(var f in ret) {
                f.PositionAdjust = Game.StandardLivingEntityCollisionMargins;
            }
            return ret;
        }

        /// <summary>
        /// Loads a sheet with offset margins and then splits it into per-state flipbooks.
        /// </summary>
        Dictionary<AnimationState, Flipbook> LoadAnimations(string indexFile, string assetPrefix, string animationsFile) {
            var frames = LoadOffsetFrames(indexFile, assetPrefix);

            return LoadAnimations(frames, animationsFile);
        }
        /// <summary>
        /// Reads the animations file from embedded resources.
        /// </summary>
        Dictionary<AnimationState, Flipbook> LoadAnimations(List<Frame> frames, string animationsFile) {
            return LoadAnimations(Game, frames, animationsFile, GetEmbeddedAssetStream);
        }

        /// <summary>
        /// Deserializes an AnimationDescriptionSet and builds one flipbook per state from the
        /// shared frame list. All seven state keys are always written, but a state missing from the
        /// XML stores null, and GetFlipbook passes that null on instead of falling back to Idle.
        /// </summary>
        public static Dictionary<AnimationState, Flipbook> LoadAnimations(ZombieGame game, List<Frame> frames, string animationsFile, GetAssetStream getFrameDescriptionStream) {
            AnimationDescriptionSet animations = null;
            // The stream is disposed by the using block even when deserialization throws.
            using(Stream stream = getFrameDescriptionStream(animationsFile)) {
                XmlSerializer serializer = new XmlSerializer(typeof(AnimationDescriptionSet));
                animations = (AnimationDescriptionSet)serializer.Deserialize(stream);
            }

            var ret = new Dictionary<AnimationState, Flipbook>();
            ret[AnimationState.Spawn] = CreateFlipbookFromAnimationDescription(game, animations.Spawn, frames);
            ret[AnimationState.Idle] = CreateFlipbookFromAnimationDescription(game, animations.Idle, frames);
            ret[AnimationState.Walk] = CreateFlipbookFromAnimationDescription(game, animations.Walk, frames);
            ret[AnimationState.Attack] = CreateFlipbookFromAnimationDescription(game, animations.Attack, frames);
            ret[AnimationState.AttackRanged] = CreateFlipbookFromAnimationDescription(game, animations.AttackRanged, frames);
            ret[AnimationState.TakeDamage] = CreateFlipbookFromAnimationDescription(game, animations.TakeDamage, frames);
            ret[AnimationState.Death] = CreateFlipbookFromAnimationDescription(game, animations.Death, frames);
            return ret;
        }

        /// <summary>
        /// Merges one direction's state flipbooks into a character's state-to-direction table,
        /// creating inner dictionaries on first use. Calling it once per direction fills in the
        /// same inner tables, and a repeated direction overwrites the earlier entries. Null
        /// flipbooks are stored as they are.
        /// </summary>
        public static void AttachDirectionAnimation(Dictionary<AnimationState, Flipbook> animation, Direction direction, Dictionary<AnimationState, Dictionary<Direction, Flipbook>> output) {
            foreach(var state in Helpers.AnimationStates) {
                if(!output.ContainsKey(state)) {
                    output[state] = new Dictionary<Direction, Flipbook>();
                }
                // Every state listed in Helpers.AnimationStates must be a key in animation, or
                // this indexer throws.
                output[state][direction] = animation[state];
            }
        }

        /// <summary>
        /// Turns an animation description into a flipbook. The description's frame indexes are
        /// one-based into the shared frame list, so index 1 maps to frames[0] and index 0 throws. A
        /// null description or a null frame array returns null.
        /// </summary>
        static Flipbook CreateFlipbookFromAnimationDescription(ZombieGame game, AnimationDescription animation, List<Frame> frames) {
            if(animation == null || animation.Frames == null) return null;
            List<Frame> finalFrames = new List<Frame>(animation.Frames.Length);
            foreach(var animationFrame in animation.Frames) {
                Frame original = frames[animationFrame.Index - 1];
                // Each entry gets a new Frame that shares the source texture, margins and size but
                // has its own duration. This lets one source frame appear in several animations
                // with different timings without changing the shared original.
                Frame animFrame = new Frame(original.Texture,
                                            original.Margins,
                                            TimeSpan.FromSeconds(animationFrame.Duration),
                                            original.OriginalSize);
                // PositionAdjust is copied separately because the Frame constructor used here does
                // not take it.
                animFrame.PositionAdjust = original.PositionAdjust;
                finalFrames.Add(animFrame);
            }
            return new Flipbook(game, finalFrames, animation.Loop);
        }

        /// <summary>
        /// Maps a short asset name to a manifest name under the MustEatBrains.Content namespace;
        /// "Zombie.East.Frames.npng" becomes "MustEatBrains.Content.Zombie.East.Frames.npng".
        /// </summary>
        static Stream GetEmbeddedAssetStream(string assetName) {
            string absolutePath = "MustEatBrains.Content." + assetName;
            var ret = GetEmbeddedResource(absolutePath);
            // A missing resource throws FileNotFoundException with the full name, so the failure
            // appears at the lookup instead of as a null stream passed to XmlSerializer.
            if(ret == null) {
                throw new FileNotFoundException(absolutePath);
            }
            return ret;
        }

        /// <summary>
        /// GetFileNameWithoutExtension also removes any directory part, so "a/b.png" becomes "b".
        /// This is why the asset prefix is added only after this step runs.
        /// </summary>
        static void RemoveExtensions(FrameDescription[] frames) {
            foreach(var f in frames) {
                f.Image = Path.GetFileNameWithoutExtension(f.Image);
            }
        }

        /// <summary>
        /// Deserializes the index stream as an XML array of FrameDescription and lets
        /// postProcessDelegate change it in place before returning it. The stream is disposed by
        /// the using block whether or not an exception is thrown.
        /// </summary>
        static FrameDescription[] LoadFrameDescriptions(string assetIndexName, GetAssetStream streamDelegate, PostProcessFrameDescriptions postProcessDelegate) {
            using(Stream stream = streamDelegate(assetIndexName)) {
                XmlSerializer serializer = new XmlSerializer(typeof(FrameDescription[]));
                FrameDescription[] frames = (FrameDescription[])serializer.Deserialize(stream);
                postProcessDelegate(frames);
                return frames;
            }
        }
    }
}
