/*
 * Shows the credits as scrolling text read from a file under Content/Text, drawn in white on a
 * black screen and faded with the screen transition. On the first update while uncovered it swaps
 * the music track, then advances the TextBlock each frame at a speed that HandleInput doubles
 * while A, B, Start or Enter is held. Once the block reports it can exit and its last line has
 * risen above y = 20, the screen exits, stops the music and loads the title screen.
 */
#region Using Statements

using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Centroid {
    internal class CreditsScreen : GameScreen {
		#region Properties
		private const int YtextOffset = 0;
		private const int textWidth = 750;
		private const int textHeight = 720;

		private TextBlock creditsText;
		private SpriteFont font;
		private float fTimer = 0.0f;
		float speed = 1.0f;
		Viewport viewPort;

		string textPath;
		bool bPlayedMusic = false;
		#endregion

		#region Initialization

		public CreditsScreen() {
			TransitionOnTime = TimeSpan.FromSeconds(1.0);
			TransitionOffTime = TimeSpan.FromSeconds(1.0);
		}

		public override void LoadContent() {
			viewPort = ScreenManager.GraphicsDevice.Viewport;
			ContentManager content = ScreenManager.Game.Content;

			font = content.Load<SpriteFont>(@"HUD//scorefont");

			// get file path
			textPath = "creditstext.txt";
			textPath = Path.Combine("Text", textPath);
			textPath = Path.Combine("Content/", textPath);


			// Centres the text box in the viewport; on a 1280x720 viewport it starts at x = 640 -
			// 375 = 265 and y = 360 - 360 = 0.
			creditsText = new TextBlock(
				new Rectangle(viewPort.Width / 2 - (textWidth / 2), viewPort.Height / 2 - (textHeight / 2), textWidth, textHeight), font, textPath, false, true);
			creditsText.MaxScrollDelay = 5.0f;

			base.LoadContent();
		}
		#endregion

		#region Update

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			if (!coveredByOtherScreen) {
				// The flag makes the music swap happen once rather than on every frame.
				if (!bPlayedMusic) {
					bPlayedMusic = true;
					CentroidGame.musicAudio.StopSound();
					CentroidGame.musicAudio.PlaySound("music_4");
				}
				// scroll text
				creditsText.Update(gameTime, speed);

				// count time
				if (creditsText.canExit) {
					fTimer += gameTime.ElapsedGameTime.Milliseconds;
					if (creditsText.TextLines.Last().Position.Y < 20.0f) {
						ExitScreen();
						CentroidGame.musicAudio.StopSound();
						LoadingScreen.Load(ScreenManager, true, null, new TitleScreen());
					}
				}
			}
		}
		#endregion


		#region HandleInput
		public override void HandleInput(InputState input) {

			// Requires a controlling player; reading Value on an unset nullable throws.
			PlayerIndex controllingPlayer = ControllingPlayer.Value;

			// Look up inputs for the active player profile.
			KeyboardState keyboardState = Keyboard.GetState();
			GamePadState gamepadState = GamePad.GetState(controllingPlayer);

			// Raw device state is read, so holding a button keeps the faster speed every frame and
			// releasing it returns to normal speed.
			if (gamepadState.IsButtonDown(Buttons.A) ||
				gamepadState.IsButtonDown(Buttons.Start) ||
				gamepadState.IsButtonDown(Buttons.B) ||
				keyboardState.IsKeyDown(Keys.Enter)) {
				speed = 2.0f;
			}
			else {
				speed = 1.0f;
			}

			base.HandleInput(input);
		}

		#endregion

		#region Draw
		public override void Draw(GameTime gameTime) {

			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

			// The clear to black gives the credits a plain backdrop behind the text.
			ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

			spriteBatch.Begin();
			creditsText.Draw(spriteBatch, Color.White * TransitionAlpha);
			spriteBatch.End();

			base.Draw(gameTime);
		}
		#endregion
	}
}
