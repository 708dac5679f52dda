/*
 * Shows the saved high-score tables for two game modes, either as a menu screen where the player
 * steps between the tables or, in the GameOverScores state, as a results screen for the mode just
 * played. Update turns menu input into table changes or state changes, and on the results screen
 * posts a four-second timer that moves the game on to GameOver. Draw reads the same game state to
 * choose the table, title, colours and vignette, then lists the rows centred and highlights the
 * entry equal to the game's last high score. DisplayGameType is reset to ZombieFFA whenever the
 * element becomes visible, so the menu view always opens on that table.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace MustEatBrains
{
	public class HighScoresHUDElement : HUDElement
	{
		public HighScoresHUDElement(ZombieGame game) : base(game)
		{
		}

		public override void OnVisibilityChanged(bool visible)
		{
			if (visible)
			{
				this.DisplayGameType = GameType.ZombieFFA;
			}

			base.OnVisibilityChanged(visible);
		}

		public override void Update(GameTime gameTime, HUD hud)
		{
			// _timerPosted keeps a single timer pending at a time; the callback checks the state
			// again because a key press may already have left the results screen.
			if (!_timerPosted && this.Game.GameState == GameState.GameOverScores)
			{
				_timerPosted = true;
				this.Game.PostTimer(new Timer(gameTime, TimeSpan.FromSeconds(4), (theGameTime) =>
				{
					if (this.Game.GameState == GameState.GameOverScores)
					{
						this.Game.SetGameStateIfReady(theGameTime, GameState.GameOver);
					}

					// Cleared in either branch so a later visit to the results screen can post a
					// new timer.
					_timerPosted = false;
				}));
			}

			if (this.Game.GameState == GameState.GameOverScores)
			{
				if (this.Game.Input.MenuCancel || this.Game.Input.MenuSelect)
				{
					this.Game.SetGameStateIfReady(gameTime, GameState.GameOver);
				}
			}
			else
			{
				// In the menu view, Select goes from the ZombieFFA table to the LivingVsDead table
				// and then on to Settings; Cancel goes back one table, or to Settings from the
				// first.
				if (this.Game.Input.MenuSelect)
				{
					if (this.DisplayGameType == GameType.ZombieFFA)
					{
						this.DisplayGameType = GameType.LivingVsDead;
					}
					else
					{
						this.Game.SetGameStateIfReady(gameTime, GameState.Settings);
					}
				}
				else if (this.Game.Input.MenuCancel)
				{
					if (this.DisplayGameType == GameType.LivingVsDead)
					{
						this.DisplayGameType = GameType.ZombieFFA;
					}
					else
					{
						this.Game.SetGameStateIfReady(gameTime, GameState.Settings);
					}
				}
			}

			base.Update(gameTime, hud);
		}

		public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, HUD hud, HUDElementDrawArguments args)
		{
			bool victory = this.Game.GameState == GameState.GameOverScores;

			// On the results screen the table is the mode just played, not the one picked in the
			// menu.
			var displayGameType = victory ? this.Game.GameType : this.DisplayGameType;

			Helpers.DrawVignette(spriteBatch, hud, args, victory);

			var cp = args.ReferenceOffset;

			string title = "HIGH SCORES";

			if (!victory)
			{
				switch (displayGameType)
				{
					case GameType.ZombieFFA:
						title = "SCORES: UNDEAD";
						break;
					case GameType.LivingVsDead:
						title = "SCORES: LIVING";
						break;
				}
			}

			var color = victory ? Styles.GetColor(StyleId.HUDText) : Styles.GetColor(StyleId.UIColor);


			var size = hud.TitleFont.MeasureString(title) * args.UIScale;

			var pos = cp;
			pos.X = (float)Math.Round(cp.X + ((args.ReferenceSize.X - size.X) / 2));

			spriteBatch.DrawString(hud.TitleFont, title, pos, color, 0, Vector2.Zero, args.UIScale, SpriteEffects.None, 0);


			// The list starts a fixed 4 units (not scaled by UIScale) higher than the title's
			// measured height.
			cp.Y += size.Y - 4;


			var highScores = hud.Game.Save.GetHighScores(displayGameType);
			var fitVertically = false;

			for (int i = 0; i < highScores.Count; i++)
			{
				var score = highScores[i];

				var scoreColor = color;

				// Once the highlighted row has been reached, fitVertically is set, and the rows
				// after it only need room for themselves rather than for two rows.
				var highlight = score.Equals(hud.Game.LastHighScore);

				if (highlight)
				{
					scoreColor = victory ? Styles.GetColor(StyleId.HUDTextSelected) : Styles.GetColor(StyleId.UIHighlightText);
					fitVertically = true;
				}

				TimeSpan length = score.GetLength();

				string text;
				// A zero length marks an unused slot, shown with dashes in the disabled colour.
				if (score.LengthInSeconds == 0)
				{
					text = string.Format("{0:00}. {1:000} - --:-- - -/--", i + 1, score.Score);
					scoreColor = victory ? Styles.GetColor(StyleId.HUDTextDisabled) : Styles.GetColor(StyleId.UITextDisabled);
				}
				else
				{
					text = string.Format("{0:00}. {1:000} - {3:00}:{4:00} - {2}", i + 1, score.Score, score.Date.ToString("M/dd"), length.Minutes, length.Seconds);
				}

				var textSize = hud.Font.MeasureString(text) * args.UIScale;

				if (!highlight)
				{
					// Before the highlight, a row is drawn only if one more row would still fit
					// below it. This keeps space free for a highlighted row further down. The
					// highlighted row itself is never skipped. A skipped row does not advance
					// cp.Y, and the loop goes on in case the highlight comes later.
					if (cp.Y + textSize.Y * (fitVertically ? 1 : 2) > args.ReferenceSize.Y + args.ReferenceOffset.Y)
					{
						continue;
					}
				}

				if (highlight)
				{
					// The highlight fill spans the full reference width, starting 4 units above
					// the row's text.
					Rectangle background = new Rectangle((int)args.ReferenceOffset.X, (int)cp.Y - 4, (int)args.ReferenceSize.X, (int)textSize.Y + 1);
					spriteBatch.Draw(hud.Game.GameContent.GetTexture(TextureId.Empty).Texture, background, Styles.GetColor(StyleId.UIHighlightFill));
				}

				pos = cp;
				pos.X = (float)Math.Round(cp.X + ((args.ReferenceSize.X - textSize.X) / 2));

				spriteBatch.DrawString(hud.Font, text, pos, scoreColor, 0, Vector2.Zero, args.UIScale, SpriteEffects.None, 0);

				cp.Y += textSize.Y;
			}

			base.Draw(spriteBatch, gameTime, hud, args);
		}

		/// <summary>
		/// Table chosen in the menu view; Draw ignores it on the results screen.
		/// </summary>
		private GameType DisplayGameType;

		private bool _timerPosted;
	}

}
