/*
 * Shows a paged help overlay in which each page is a title plus a static drawing routine, and the
 * pages are grouped under three categories. A static category chosen elsewhere is captured when
 * the element becomes visible, and a selection over that category's pages is built at that moment.
 * Update steps through the pages on select and cancel, and stepping off either end sends the game
 * back to the help menu. Draw renders the current page's title, its routine and an "N of M"
 * counter. The page routines share one ref offset: each draws at it and pushes it down so the next
 * block starts below.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    public class DirectionsHUDElement : HUDElement
    {
        /// <summary>
        /// Keys of the page table built in the constructor; each value has a list there, so the
        /// lookup in OnVisibilityChanged cannot miss for these three.
        /// </summary>
        public enum Category
        {
            Basics,
            Undead,
            Living
        }

        /// <summary>
        /// Static and shared by every instance; it must be set before the element is shown, because
        /// OnVisibilityChanged reads it only when visibility turns on, and Draw compares against it
        /// each frame.
        /// </summary>
        public static Category DesiredCategory;

        /// <summary>
        /// Snapshot of DesiredCategory taken when the element became visible; Draw uses the
        /// mismatch between the two to detect a category change while shown.
        /// </summary>
        private Category _category;
        /// <summary>
        /// Filled once in the constructor and never changed afterwards; list order is page order.
        /// </summary>
        private Dictionary<Category, List<Screen>> _screensByCategory;
        /// <summary>
        /// Null before the first show and after Draw drops it; Update and the deferred advance both
        /// check for null before using it.
        /// </summary>
        private Selection<Screen> _screens;

        /// <summary>
        /// A page: Title is drawn in the title font when it is non-empty, then DrawHandler draws
        /// the body starting just below it.
        /// </summary>
        private struct Screen
        {
            public string Title;
            public DrawHandler DrawHandler;

            public Screen(string title, DrawHandler drawhandler)
            {
                this.Title = title;
                this.DrawHandler = drawhandler;
            }
        }

        /// <summary>
        /// Every handler is a static method matching DrawHandler, so the lists hold no reference to
        /// this instance.
        /// </summary>
        public DirectionsHUDElement(ZombieGame game)
            : base(game)
        {
            _screensByCategory = new Dictionary<Category, List<Screen>>();
            // Basics has three pages, so the counter reads "1 of 3" on MOVEMENT and "3 of 3" on
            // HUD, where select returns to the help menu.
            _screensByCategory[Category.Basics] = new List<Screen>(new Screen[]
            {
                new Screen("MOVEMENT", DrawMovementControls),
                new Screen("ATTACK", DrawAttackControls),
                new Screen("HUD", DrawHUDExplanation)
            });

            // Both Undead pages point at routines defined below; the selection built from this
            // list has a Count of 2.
            _screensByCategory[Category.Undead] = new List<Screen>(new Screen[]
            {
                new Screen("HATE THE LIVING!", DrawZombieFFATargets),
                new Screen("POWERUPS", DrawZombieFFAPowerups2),
            });

            // Two pages share the title "POWERUPS"; the counter ("2 of 3", "3 of 3") is what tells
            // them apart.
            _screensByCategory[Category.Living] = new List<Screen>(new Screen[]
            {
                new Screen("THE WALKING DEAD", DrawLivingVsDeadTargets),
                new Screen("POWERUPS", DrawLivingVsDeadPowerups1),
                new Screen("POWERUPS", DrawLivingVsDeadPowerups2),
            });
        }

        /// <summary>
        /// Showing the element always rebuilds the selection from the current DesiredCategory, so
        /// every showing presents that category's page list from a freshly built selection.
        /// </summary>
        public override void OnVisibilityChanged(bool visible)
        {
            if (visible)
            {
                _category = DesiredCategory;
                // Throws if DesiredCategory holds a value outside the three defined ones, since
                // only those keys are added.
                _screens = new Selection<Screen>(_screensByCategory[_category]);
            }
            // The base call comes after the selection is ready, so anything it triggers already
            // sees the new pages.
            base.OnVisibilityChanged(visible);
        }

        public override void Update(GameTime gameTime, HUD hud)
        {
            if (Game.Input.MenuSelect)
            {
                // On the last page, or with no pages once Draw has dropped the selection, selecting
                // asks to go back to the help menu; the advance below is still queued, so the menu
                // switch and the page step happen in the same frame.
                if (_screens == null || !_screens.HasNext)
                {
                    Game.SetGameStateIfReady(Game.LastKnownGameTime, GameState.HelpMenu);
                }

                // The advance is deferred until after this update pass, so the page keeps its
                // current index for the rest of this frame's update. Draw may drop the selection
                // in between.
                hud.Game.PostUpdateCallback((theGameTime) =>
                {
                    if (_screens != null)
                    {
                        _screens.Next();
                    }
                });
            }
            // Cancel is handled in the same frame as select; on a frame where both are set, the
            // deferred advance and this immediate step back both run.
            if (Game.Input.MenuCancel)
            {
                // On the first page, or with no pages, cancel asks to return to the help menu, the
                // same as paging past the last page.
                if (_screens == null || !_screens.HasPrevious)
                {
                    Game.SetGameStateIfReady(Game.LastKnownGameTime, GameState.HelpMenu);
                }

                // Unlike select, the step back is immediate, so a Draw in this frame already shows
                // the previous page.
                if (_screens != null)
                {
                    _screens.Previous();
                }
            }

            // Base update runs after the page logic, so the base class sees the selection as
            // changed by this frame's cancel, but not yet by the deferred select.
            base.Update(gameTime, hud);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args)
        {
            // The vignette is drawn even when no page is, so the backdrop stays while the
            // selection is null.
            Helpers.DrawVignette(spriteBatch, hud, args, false);

            // If another part of the game changes DesiredCategory while this element is visible,
            // the pages no longer match; dropping them here stops drawing, and Update then treats
            // select or cancel as a return to the help menu.
            if (_category != DesiredCategory)
            {
                _screens = null;
            }

            if (_screens != null)
            {
                // Screen is a struct, so this is a copy; the handler call uses the copy's
                // delegate.
                Screen screen = _screens.Current;
                // A local copy of the reference offset, so the title and handler moves never alter
                // args.
                Vector2 offset = args.ReferenceOffset;

                if (!string.IsNullOrEmpty(screen.Title))
                {
                    // Draw the title.
                    Helpers.DrawString(spriteBatch, hud.TitleFont, screen.Title, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset);
                }

                // The handler receives the offset already moved below the title and may move it
                // further down or sideways.
                screen.DrawHandler(spriteBatch, gameTime, hud, args, ref offset);

                // CurrentIndex is zero-based, so on the second of the three Living pages this
                // reads "2 of 3".
                string indexString = string.Format("{0} of {1}", _screens.CurrentIndex + 1, _screens.Count);
                Vector2 indexStringSize = hud.Font.MeasureString(indexString);
                // The offset is recomputed from the reference area, not taken from the handler, so
                // whatever position the page routine left behind does not move the counter;
                // subtracting the measured size puts the string's bottom-right corner at the
                // area's bottom-right corner.
                offset = args.ReferenceOffset + args.ReferenceSize - indexStringSize;
                Helpers.DrawString(spriteBatch, hud.Font, indexString, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset);
            }

            base.Draw(spriteBatch, gameTime, hud, args);
        }

        #region Directions
        /// <summary>
        /// Contract for every page routine: draw starting at offset and leave it where the next
        /// content should go.
        /// </summary>
        private delegate void DrawHandler(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset);

        /// <summary>
        /// The wording follows the saved ClickToMove setting, so this page changes with that
        /// option.
        /// </summary>
        public static void DrawMovementControls(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            if (hud.Game.Save.ClickToMove)
            {
                Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                    "TAP your finger on the place",
                    "you want to travel to.");
            }
            else
            {
                Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                    "PRESS your finger down in the",
                    "direction you want to travel.");
            }

            // Adds a scaled gap of 70 between the text and the animation strip.
            offset.Y += args.Scale(70);
            Flipbook movementFlipbook = hud.Game.GameContent.GetFlipbook(AnimationId.OldMan, AnimationState.Walk, Direction.Right);
            Vector2 frameSize = args.Scale(hud.Game.StandardLivingEntityCollisionSize);
            // The strip advances a copy, so offset.X stays at the left margin for whatever is
            // drawn after this page.
            Vector2 offsetCopy = offset;
            foreach (var frame in movementFlipbook.Frames)
            {
                Helpers.DrawFrameHorizontally(spriteBatch, frame, ref offsetCopy, frameSize, Styles.GetColor(StyleId.UIEntityColor));
                // A scaled 10-unit gap between frames, added on top of whatever position the
                // helper leaves in the copy.
                offsetCopy.X += args.Scale(10);
            }

            // The row takes one frame's height, since all frames are drawn at the same scaled
            // size.
            offset.Y += frameSize.Y;
        }

        /// <summary>
        /// Same layout as the movement page: text, a scaled gap of 70, then a row of every frame of
        /// the animation.
        /// </summary>
        public static void DrawAttackControls(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                    "TAP on enemies to attack them.");

            offset.Y += args.Scale(70);
            Flipbook attackFlipbook = hud.Game.GameContent.GetFlipbook(AnimationId.Zombie, AnimationState.Attack, Direction.Right);
            Vector2 frameSize = args.Scale(hud.Game.StandardLivingEntityCollisionSize);
            Vector2 offsetCopy = offset;
            foreach (var frame in attackFlipbook.Frames)
            {
                Helpers.DrawFrameHorizontally(spriteBatch, frame, ref offsetCopy, frameSize, Styles.GetColor(StyleId.UIEntityColor));
                offsetCopy.X += args.Scale(10);
            }

            offset.Y += frameSize.Y;
        }

        /// <summary>
        /// The text follows the saved HUDOnBottom setting so the page matches the player's HUD
        /// layout.
        /// </summary>
        public static void DrawHUDExplanation(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            if (hud.Game.Save.HUDOnBottom)
            {
                Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                    "Your HEALTH is displayed at the",
                    "bottom of the screen.");
            }
            else
            {
                Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                    "Your HEALTH is displayed at the",
                    "top of the screen.");
            }

            Flipbook hudHeart = hud.Game.GameContent.GetFlipbook(AnimationId.HeartCartoon);
            // The whole row is sized from the first frame's original size, so the flipbook must
            // have at least one frame.
            Vector2 frameSize = args.Scale(hudHeart.Frames[0].OriginalSize);
            Vector2 offsetCopy = offset;
            foreach (var frame in hudHeart.Frames)
            {
                Helpers.DrawFrameHorizontally(spriteBatch, frame, ref offsetCopy, frameSize, Styles.GetColor(StyleId.UIEntityColor));
                // Heart frames sit closer together than the character frames, with a scaled gap of
                // 5 instead of 10.
                offsetCopy.X += args.Scale(5);
            }

            offset.Y += frameSize.Y;

            offset.Y += args.Scale(20);
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                    "As is your SCORE, and AMMO (if",
                    "you have any).");
            offset.Y += args.Scale(10);
            // Two number textures are drawn side by side at a fixed 38-unit step; DrawFrame takes
            // offset by value, so only the manual X change moves it.
            Helpers.DrawFrame(spriteBatch, hud.Game.GameContent.GetTexture(TextureId.Numbers, 4), offset, Styles.GetColor(StyleId.UIColor));
            offset.X += 38.0f;
            Helpers.DrawFrame(spriteBatch, hud.Game.GameContent.GetTexture(TextureId.Numbers, 2), offset, Styles.GetColor(StyleId.UIColor));
        }

        /// <summary>
        /// Plain text page: the string block is drawn with offset passed by ref, so the caller's
        /// offset moves past it.
        /// </summary>
        public static void DrawZombieFFAOverview(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                    "In the UNDEAD mode you play as",
                    "a ravenous zombie.  Chase after",
                    "those meddlesome warm blooded",
                    "fools and end their poor excuse",
                    "for an existence!",
                    "You SCORE points for each heart",
                    "stopped by your hand.");
        }

        /// <summary>
        /// Text-only page with the same shape as the overview above.
        /// </summary>
        public static void DrawZombieFFAPowerups1(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                    "Whatever fleshy parts you can",
                    "salvage will bolster your undead",
                    "endurance.  But keep an eye out",
                    "for tasty morsels of brain.  The",
                    "rush will make you invulnerable",
                    "for a short time!");
        }

        /// <summary>
        /// Each item is an icon then its text; DrawFrameVertically gets offset by ref, so the text
        /// is placed relative to where the icon leaves it.
        /// </summary>
        public static void DrawZombieFFAPowerups2(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            Vector2 size = args.Scale(50, 50);

            Helpers.DrawFrameVertically(spriteBatch, hud.Game.GameContent.GetFlipbook(AnimationId.Heart).Frames[0], ref offset, size, Styles.GetColor(StyleId.UIEntityColor));
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                "FLESHY PARTS",
                "Add one unit of health");

            // Scaled 10-unit gap separates the two icon-and-text items.
            offset.Y += args.Scale(10);
            Helpers.DrawFrameVertically(spriteBatch, hud.Game.GameContent.GetTexture(TextureId.Brains, 0), ref offset, size, Styles.GetColor(StyleId.UIEntityColor));
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                "BRAINS!",
                "Make you temporarily",
                "invulnerable");
        }

        /// <summary>
        /// Pushes the row of figures down by a scaled 100 before drawing anything.
        /// </summary>
        public static void DrawZombieFFATargets(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            offset.Y += args.Scale(100);
            // Figures advance a copy across the row so offset keeps the left margin for the
            // caption.
            Vector2 drawOffset = offset;
            Vector2 frameSize = args.Scale(50, 50);

            // Four figures, each the first frame of its idle flipbook, so each flipbook needs at
            // least one frame.
            Flipbook flipbook = hud.Game.GameContent.GetFlipbook(AnimationId.HatMan, AnimationState.Idle, Direction.Right);
            Helpers.DrawFrameHorizontally(spriteBatch, flipbook.Frames[0], ref drawOffset, frameSize, Styles.GetColor(StyleId.UIEntityColor));
            drawOffset.X += args.Scale(10);
            flipbook = hud.Game.GameContent.GetFlipbook(AnimationId.ToughGirl, AnimationState.Idle, Direction.Right);
            Helpers.DrawFrameHorizontally(spriteBatch, flipbook.Frames[0], ref drawOffset, frameSize, Styles.GetColor(StyleId.UIEntityColor));
            drawOffset.X += args.Scale(10);
            flipbook = hud.Game.GameContent.GetFlipbook(AnimationId.OldMan, AnimationState.Idle, Direction.Right);
            Helpers.DrawFrameHorizontally(spriteBatch, flipbook.Frames[0], ref drawOffset, frameSize, Styles.GetColor(StyleId.UIEntityColor));
            drawOffset.X += args.Scale(10);
            flipbook = hud.Game.GameContent.GetFlipbook(AnimationId.DressWoman, AnimationState.Idle, Direction.Right);
            Helpers.DrawFrameHorizontally(spriteBatch, flipbook.Frames[0], ref drawOffset, frameSize, Styles.GetColor(StyleId.UIEntityColor));
            drawOffset.X += args.Scale(10);
            
            // Moves below the row by one frame height plus a scaled 20 before the caption.
            offset.Y += frameSize.Y + args.Scale(20);
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                "These are your targets.  Feast",
                "upon them and live forever.");
        }

        /// <summary>
        /// Text-only page in the same form as the other text pages.
        /// </summary>
        public static void DrawZombieFFATips(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                    "Other UNDEAD may be found",
                    "wondering about in search of",
                    "fresh meat.  You will not score",
                    "points for slaying your fellows,",
                    "but there's also no penalty for",
                    "thinning out the competition...");
        }

        /// <summary>
        /// First of three text-only pages for the living mode.
        /// </summary>
        public static void DrawLivingVsDeadOverview1(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                    "In the LIVING mode you stand",
                    "alone against the undead horde.",
                    "You SCORE points for each undead",
                    "soul laid to rest.  You lose points",
                    "for the unintentional death of",
                    "innocents.");
        }

        public static void DrawLivingVsDeadOverview2(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                    "You have a FIREARM at your",
                    "command to lay those zombies to",
                    "rest.  Ammunition is limited,",
                    "so keep an eye out for SUPPLIES",
                    "to keep you blasting.  If you",
                    "run out you'll have to depend",
                    "on your _other_ guns.");
        }

        public static void DrawLivingVsDeadOverview3(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                    "If you get hurt (and you will)",
                    "you're going to want to find some",
                    "FIRST AID supplies to keep you",
                    "going.  Don't let those undead",
                    "get close to you and you'll have",
                    "a better chance of keeping",
                    "your precious brains intact.");
        }

        /// <summary>
        /// Starts a scaled 5 lower, then stacks two icon-and-text items separated by a scaled 10.
        /// </summary>
        public static void DrawLivingVsDeadPowerups1(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            Vector2 size = args.Scale(50, 50);

            offset.Y += args.Scale(5);
            Helpers.DrawFrameVertically(spriteBatch, hud.Game.GameContent.GetTexture(TextureId.Supplies), ref offset, size, Styles.GetColor(StyleId.UIEntityColor));
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                "SUPPLIES",
                "Gives you more bullets");

            offset.Y += args.Scale(10);
            Helpers.DrawFrameVertically(spriteBatch, hud.Game.GameContent.GetTexture(TextureId.Medkit), ref offset, size, Styles.GetColor(StyleId.UIEntityColor));
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                "FIRST AID",
                "Adds one unit of health");
        }

        /// <summary>
        /// DrawFrame here takes the offset by value, so each gun image is followed by a manual move
        /// down of its height plus a scaled 4 before its caption.
        /// </summary>
        public static void DrawLivingVsDeadPowerups2(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            Vector2 size = args.Scale(50, 50);
            // Horizontal indent for the gun images only; the captions stay at offset's X.
            Vector2 gunOffset = args.Scale(30, 0);

            // Starts a scaled 10 higher than where the title left off.
            offset.Y -= args.Scale(10);
            Helpers.DrawFrame(spriteBatch, hud.Game.GameContent.GetTexture(TextureId.Rifle), offset + gunOffset, size, Styles.GetColor(StyleId.UIEntityColor));
            offset.Y += size.Y + args.Scale(4);
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                "RIFLE: Increased range and power");

            offset.Y += args.Scale(5);
            Helpers.DrawFrame(spriteBatch, hud.Game.GameContent.GetTexture(TextureId.Shotgun), offset + gunOffset, size, Styles.GetColor(StyleId.UIEntityColor));
            offset.Y += size.Y + args.Scale(4);
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                "SHOTGUN: Spread attack");

            offset.Y += args.Scale(5);
            // The third image is indented 10 less: with Scale(30, 0) giving, say, 30 at a scale of
            // one, the automatic sits at 20 while the other two sit at 30.
            gunOffset.X -= 10.0f;
            Helpers.DrawFrame(spriteBatch, hud.Game.GameContent.GetTexture(TextureId.AssaultRifle), offset + gunOffset, size, Styles.GetColor(StyleId.UIEntityColor));
            offset.Y += size.Y + args.Scale(4);
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                "AUTOMATIC: High rate of fire");

            offset.Y += args.Scale(5);
        }

        /// <summary>
        /// Same layout as the undead targets page, with two figures and a wider scaled gap of 20
        /// between them.
        /// </summary>
        public static void DrawLivingVsDeadTargets(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args, ref Vector2 offset)
        {
            offset.Y += args.Scale(100);
            Vector2 drawOffset = offset;
            Vector2 frameSize = args.Scale(50, 50);

            Flipbook flipbook = hud.Game.GameContent.GetFlipbook(AnimationId.Zombie, AnimationState.Idle, Direction.Right);
            Helpers.DrawFrameHorizontally(spriteBatch, flipbook.Frames[0], ref drawOffset, frameSize, Styles.GetColor(StyleId.UIEntityColor));
            drawOffset.X += args.Scale(20);
            flipbook = hud.Game.GameContent.GetFlipbook(AnimationId.FatZombie, AnimationState.Idle, Direction.Right);
            Helpers.DrawFrameHorizontally(spriteBatch, flipbook.Frames[0], ref drawOffset, frameSize, Styles.GetColor(StyleId.UIEntityColor));
            drawOffset.X += args.Scale(20);

            // Moves below the two figures by one frame height plus a scaled 20 before the caption.
            offset.Y += frameSize.Y + args.Scale(20);
            Helpers.DrawStrings(spriteBatch, hud.Font, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset,
                "They aren't your friends anymore.",
                "End them.");
        }

        #endregion
    }
}
