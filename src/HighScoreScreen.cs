#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
#endregion

namespace Centroid {
	// This is the High Score Screen, an interface that simply lists the high scores of the game.
    internal class HighScoreScreen : GameScreen {
        #region Fields

        SpriteBatch spriteBatch;
        SpriteFont buttonFont, scoreFont;
        string buttonText;
        HighScoreList highScores;

        Texture2D t2dHighScoreBackground;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public HighScoreScreen() {
            // Fades in over half a second but out over a second and a half, which gives the
            // closing music started in LoadContent time to play while the screen leaves.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(1.5);
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent() {
            // We call the base class' load content method first.
            base.LoadContent();
            // Spritebatch gets the screen manager's spritebatch member - no more creating them.
            spriteBatch = ScreenManager.SpriteBatch;
            // Load the custom font for the "Press Enter to Continue" text.
            buttonText = "Press " + Tutorial.AButton + " to Continue";
            buttonFont = ScreenManager.Game.Content.Load<SpriteFont>(@"HUD//buttontext");
            // Load the score font.
            scoreFont = ScreenManager.Game.Content.Load<SpriteFont>(@"HUD//scorefont");
            t2dHighScoreBackground = ScreenManager.Game.Content.Load<Texture2D>(@"HUD//healthbar");
            // Initialize a new high score list object.
            highScores = new HighScoreList();
            // Upon loading, some implementation of the High Score List class would... wait for it... load scores through the LoadScores method.
            highScores.LoadScores(CentroidGame.deviceManager.Device);

			// Scores are loaded, then this run is added, then saved. That order keeps earlier
			// scores in the saved list; saving before adding would leave this run out. Each
			// LoadContent adds the run's score once more.
			highScores.AddScore(new HighScore(Campaign.Difficulty, Campaign.Score));
            // Upon loading again (and adding another), we'll save the scores through the SaveScores method that's coded in the HighScoreList class. I find the elegance of this overload (that seems so natural), awesome... peep the code out, it's fairly straightforward and easy to follow.
			highScores.SaveScores(CentroidGame.deviceManager.Device);
			// Play some music for credits :)
			CentroidGame.musicAudio.PlaySound("endcredits");
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, exiting the screen.
        /// </summary>
        public override void HandleInput(InputState input) {
			PlayerIndex playerIndex;

			if (input.IsMenuSelect(ControllingPlayer, out playerIndex)) {
				ExitScreen();
			}

            base.HandleInput(input);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the High Scores screen.
        /// </summary>
        public override void Draw(GameTime gameTime) {
			// Everything is drawn onto black, so nothing from the previous frame shows through.
			ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

			Color colour = Color.White;
			Vector2 scorePosition;

            // The viewport information magically comes from the Screen Manager.
			Viewport port = ScreenManager.GraphicsDevice.Viewport;


            // Its time to draw saynoodles.
            spriteBatch.Begin();
            // Text is drawn only while IsActive holds; otherwise the screen stays plain black.
            if (IsActive) {
                // Original title remains intact... and it looks awesome.
                spriteBatch.DrawString(buttonFont, "High Scores",
                    new Vector2(
                    port.Width / 2 - (buttonFont.MeasureString("High Scores").X / 2),
                    port.Y + 20
                    ), Color.White);

                // The prompt is centred and sits 80 pixels above the viewport's bottom edge. For
                // example, a 1280-wide viewport and a 300-wide string give x = 640 - 150 = 490.
                spriteBatch.DrawString(buttonFont, buttonText,
                    new Vector2(
                     port.Width / 2 - (buttonFont.MeasureString(buttonText).X / 2),
                     port.Height - 80
                     ), Color.White);



                // The size of the high score list text is measured in a temporary vector2. Yes this is STILL IN A TEMP VECTOR2 WOULD YOU YELL AT ME FOR THIS SOME MORE?!
                scorePosition = new Vector2(
                     port.Width / 2 - (scoreFont.MeasureString(highScores.ShowScores()).X / 2), 80
                     );

                // And the score string... initiated from HighScoreList.cs... in another AWESOME function called ShowScores, is printed here! Yes it was THAT simple... Agaion... like I said before... NOT HARD!!!!
                spriteBatch.DrawString(scoreFont, highScores.ShowScores(), scorePosition, colour);
            }
            spriteBatch.End();

            base.Draw(gameTime);
        }
        #endregion
    }
}
