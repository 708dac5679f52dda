using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MustEatBrains
{
    /// <summary>
    /// A titled vertical list of items, centred in the reference area. A tap on an item's text
    /// chooses it; Back goes to the title menu unless OnCancel says otherwise.
    /// </summary>
    public abstract class MenuHUDElement : HUDElement
    {
        /// <summary>
        /// Space between the items; the title is twice as far from the first item.
        /// </summary>
        private const int k_itemGap = 16;

        private string _title;

        protected class MenuItem
        {
            public string Text;
            public Action<GameTime> Chosen;

            public MenuItem(string text, Action<GameTime> chosen)
            {
                this.Text = text;
                this.Chosen = chosen;
            }
        }

        public MenuHUDElement(ZombieGame game, string title)
            : base(game)
        {
            _title = title;
        }

        /// <summary>
        /// The items are asked for again at each update and draw, so an item that changes (a
        /// setting, a saved game) shows the change at once.
        /// </summary>
        protected abstract List<MenuItem> GetItems();

        protected virtual void OnCancel(GameTime gameTime)
        {
            Game.SetGameStateIfReady(gameTime, GameState.TitleMenu);
        }

        public override void Update(GameTime gameTime, HUD hud)
        {
            // Input waits out the lock after a state change, so a second tap right after the one
            // that opened this menu cannot choose one of its items.
            if (Game.HasGameStateTransitionCompleted(gameTime))
            {
                if (Game.Input.MenuSelect)
                {
                    // Update is not given the draw arguments; they are the same values each time.
                    List<MenuItem> items = GetItems();
                    List<Rectangle> bounds = GetItemBounds(hud, new HUDElementDrawArguments(Game), items);
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (bounds[i].Contains(Game.Input.ClickLocation))
                        {
                            items[i].Chosen(gameTime);
                        }
                    }
                }
                else if (Game.Input.MenuCancel)
                {
                    OnCancel(gameTime);
                }
            }

            base.Update(gameTime, hud);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args)
        {
            Helpers.DrawVignette(spriteBatch, hud, args, false);

            Vector2 offset = args.ReferenceOffset;
            DrawCentered(spriteBatch, hud.TitleFont, _title, Styles.GetColor(StyleId.UIHighlightText), args, ref offset);

            List<MenuItem> items = GetItems();
            List<Rectangle> bounds = GetItemBounds(hud, args, items);
            for (int i = 0; i < items.Count; i++)
            {
                offset = bounds[i].RectangleTopLeft();
                Helpers.DrawString(spriteBatch, hud.LargeFont, items[i].Text, Styles.GetColor(StyleId.UIColor), args.UIScale, ref offset);
            }

            base.Draw(spriteBatch, gameTime, hud, args);
        }

        /// <summary>
        /// The rectangle of each item's text, in screen space: where it is drawn and where a tap
        /// chooses it.
        /// </summary>
        private List<Rectangle> GetItemBounds(HUD hud, HUDElementDrawArguments args, List<MenuItem> items)
        {
            var bounds = new List<Rectangle>();
            float y = args.ReferenceOffset.Y + hud.TitleFont.LineSpacing * args.UIScale + args.Scale(k_itemGap * 2);
            foreach (var item in items)
            {
                Vector2 size = hud.LargeFont.MeasureString(item.Text) * args.UIScale;
                bounds.Add(Helpers.RectangleFromPositionAndSize(new Vector2(CenteredX(size, args), y), size));
                y += size.Y + args.Scale(k_itemGap);
            }
            return bounds;
        }

        /// <summary>
        /// Draws one line centred across the reference area and moves the offset down past it.
        /// </summary>
        public static void DrawCentered(SpriteBatch spriteBatch, SpriteFont font, string text, Color color, HUDElementDrawArguments args, ref Vector2 offset)
        {
            offset.X = CenteredX(font.MeasureString(text) * args.UIScale, args);
            Helpers.DrawString(spriteBatch, font, text, color, args.UIScale, ref offset);
        }

        private static float CenteredX(Vector2 size, HUDElementDrawArguments args)
        {
            return (float)Math.Round(args.ReferenceOffset.X + (args.ReferenceSize.X - size.X) / 2);
        }
    }
}
