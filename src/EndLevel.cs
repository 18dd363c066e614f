/*
 * Shows the end-of-level scoreboard, counting each bonus up from zero toward the level's stored
 * values, then saving the result and moving on. LoadContent reads the saved level scores to find
 * this level's previous best and to rebuild the campaign total from the earlier levels. Update
 * waits 4.5 seconds, then tallies the health, time, shard and kill bonuses one after another
 * through AddPoints and IsTotaled, and then the level total. Two seconds after the total is
 * reached it saves and takes the trial, next-level or credits path. HandleInput lets the select
 * button jump straight to the final numbers, and Draw renders the running values.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Centroid
{
    class EndLevel : GameScreen
    {
        #region Fields and Variables

        /// <summary>
        /// Running tallies shown by Draw; each climbs from zero toward its Campaign.Level target
        /// and is clamped to that target by AddPoints.
        /// </summary>
        int iKillScore;
        int iTimeScore;
        int iShardScore;
        int iHealthScore;
        /// <summary>
        /// Points added per unit of time; Update picks 2, 5 or 10 from the running kill tally on
        /// each active frame.
        /// </summary>
        int iPointsPerMilliSecond;
        Viewport viewport;

        Vector2 v2ScoreBoardPos;
        Texture2D t2dScoreBoardBackground;
        int iTotalScore;
        /// <summary>
        /// Half the milliseconds of the current frame, set by Update and multiplied in AddPoints; a
        /// 16 ms frame gives 8.
        /// </summary>
        float time;
        string message;
        float pauseAlpha;
        /// <summary>
        /// Milliseconds since the last tally sound; AddPoints sets it back to zero when it plays
        /// one.
        /// </summary>
        float fTimer;
        /// <summary>
        /// Becomes true once the score is saved or the tally is skipped; after that the select
        /// branch in HandleInput does nothing.
        /// </summary>
        bool endScore;

        /// <summary>
        /// Measures the two-second pause after the total is reached; HandleInput zeroes it when
        /// skipping so the full pause still follows.
        /// </summary>
        TimeSpan transitionTimer;
        /// <summary>
        /// Time since the screen loaded; nothing is tallied until it reaches 4.5 seconds.
        /// </summary>
        TimeSpan songTimer;

        /// <summary>
        /// This level's best saved score, left at zero for the tutorial, when no scores are saved
        /// or when the save file is absent.
        /// </summary>
        int prevLevelScore;

        SpriteFont scoreFont;
        InputState input;
        SpriteBatch spriteBatch;

        public int TotalScore
        {
            get { return iTotalScore; }
            set { iTotalScore = value; }
        }
        #endregion

        #region Initialization
        public EndLevel()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;
            scoreFont = ScreenManager.Game.Content.Load<SpriteFont>("HUD//scorefont");
            viewport = ScreenManager.GraphicsDevice.Viewport;
            // Update replaces this position every frame with its own slide formula, so this value
            // only stands until the first Update.
            v2ScoreBoardPos = new Vector2(viewport.Width/4 + 50, viewport.Height/4);
            t2dScoreBoardBackground = ScreenManager.Game.Content.Load<Texture2D>("Backgrounds//endlevelbackground");
            input = ScreenManager.input;
            iTotalScore = 0;

            transitionTimer = TimeSpan.Zero;
            songTimer = TimeSpan.Zero;
            endScore = false;
            CentroidGame.musicAudio.PlaySound("endlevel");

            // Get the previous level's score (for calculation purposes)
            Campaign.levelScores.LoadScores(CentroidGame.deviceManager.Device);
            // Both the previous-best lookup and the campaign total rebuild need the save file;
            // without it prevLevelScore stays zero and Campaign.Score is left as it was. The loop
            // below sums the entries before the current level, for example levels 1 and 2 when
            // LevelCount is 3, so the saved list must reach that far.
            if (Campaign.FileExists(CentroidGame.deviceManager.Device))
            {
                if (!GamePlayScreen.bTutorial)
                {
                    // Level numbers are one-based, so level 3 reads the entry at index 2; a
                    // non-empty list is expected to hold an entry for the current level.
                    if (Campaign.levelScores.Scores.Count > 0)
                        prevLevelScore = Campaign.levelScores.Scores[Campaign.LevelCount - 1].score;
                }

                // Reset campaign score
                Campaign.Score = 0;

                // Add up old level scores
                for(int i = 0; i < Campaign.LevelCount-1; ++i)
                    Campaign.Score += Campaign.levelScores.Scores[i].score;
            }
        }
        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // fTimer counts whole milliseconds for the tally sound, while songTimer keeps the full
            // TimeSpan for the 4.5-second wait.
            fTimer += gameTime.ElapsedGameTime.Milliseconds;
            // Increment time for 5 seconds for song purpose
            songTimer += gameTime.ElapsedGameTime;

            // pauseAlpha below moves 1/32 per update, so it takes 32 updates to go from clear to
            // fully dimmed. The board's X slides from 0 to its rest point of Viewport.Width/4 + 60
            // as TransitionAlpha rises, and while exiting it keeps moving right toward twice that;
            // a 1280-pixel-wide viewport rests at 380 and leaves toward 760.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            // lerp v2ScoreBoardPos for transition purposes
            if (IsExiting)
                v2ScoreBoardPos = new Vector2((viewport.Width / 4 + 60) * (1f + (1f - TransitionAlpha)), viewport.Height / 5);
            else
                v2ScoreBoardPos = new Vector2((viewport.Width / 4 + 60) * TransitionAlpha, viewport.Height / 5);

            if (IsActive)
            {
                // Add points gradually per second
                time = gameTime.ElapsedGameTime.Milliseconds / 2f;
                // The rate follows the running kill tally, not its target: it stays 2 while
                // health, time and shards count, because the kill tally is still zero. It rises to
                // 5 past 1000 and to 10 past 5000 as kills count up, and the total counts at
                // whatever rate the final kill score selects.
                if (iKillScore <= 1000) 
                    iPointsPerMilliSecond = 2;
                else if (iKillScore > 5000)
                    iPointsPerMilliSecond = 10;
                else
                    iPointsPerMilliSecond = 5;

                // Nothing is tallied until 4.5 seconds have passed; the tutorial then skips
                // scoring and loads the next level directly.
                if (songTimer >= TimeSpan.FromSeconds(4.5))
                {
                    if (GamePlayScreen.bTutorial)
                        LoadingScreen.LoadNextLevel(this.ScreenManager, ControllingPlayer);
                    else
                    {
                        // Add points gradually and play sound per second until total is reached
                        AddPoints(ref iHealthScore, Campaign.Level.HealthScore);
                        // Each bonus starts only once the one before it has reached its target, so
                        // the order is health, time, shards, kills; a target of zero counts as
                        // reached at once.
                        if (IsTotaled(iHealthScore, Campaign.Level.HealthScore))
                            AddPoints(ref iTimeScore, Campaign.Level.TimeScore);
                        if (IsTotaled(iTimeScore, Campaign.Level.TimeScore))
                            AddPoints(ref iShardScore, Campaign.Level.ShardScore);
                        if (IsTotaled(iShardScore, Campaign.Level.ShardScore))
                            AddPoints(ref iKillScore, Campaign.Level.KillScore);
                        if (IsTotaled(iKillScore, Campaign.Level.KillScore))
                        {
                            // The total's target is the sum of the four tallies, which by now
                            // equal their targets, and it counts up from zero like the others.
                            AddPoints(ref iTotalScore, (iHealthScore + iTimeScore + iShardScore + iKillScore));
                        }
                        if (IsTotaled(iTotalScore, iHealthScore + iTimeScore + iShardScore + iKillScore))
                        {
                            // Pause for a few seconds then end screen
                            transitionTimer += gameTime.ElapsedGameTime;
                            if (transitionTimer >= TimeSpan.FromSeconds(2))
                            {
                                endScore = true;

                                // Save the level score ONLY if it's the highest
                                Campaign.levelScores.AddScore(new LevelScore(Campaign.Difficulty, iTotalScore, GamePlayScreen.hud.time), Campaign.LevelCount-1);
                                Campaign.levelScores.SaveScores(CentroidGame.deviceManager.Device);

                                // The campaign score adds this level's kept best to the levels
                                // before it: a previous 3000 and now 2500 still adds 3000.
                                Campaign.Score += Math.Max(iTotalScore, prevLevelScore);

                                // In trial mode, finishing level 5 or later sets the level count
                                // back to 4 and shows the trial screen instead of loading another
                                // level.
                                if (Guide.IsTrialMode && Campaign.LevelCount >= 5)
                                {
                                    Campaign.LevelCount = 4;
                                    ScreenManager.AddScreen(new TrialModeScreen(), ControllingPlayer);
                                }
                                else if (Campaign.IsNextLevel(ScreenManager.Game.Services))
                                {
                                    LoadingScreen.LoadNextLevel(this.ScreenManager, ControllingPlayer);
                                }
                                else
                                {
                                    // Save the campaign        
                                    Campaign.SaveGame(CentroidGame.deviceManager.Device);
                                    // Load the credits and then the highscore screens
                                    LoadingScreen.Load(this.ScreenManager, true, ControllingPlayer,
                                        new CreditsScreen(), new HighScoreScreen());
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            PlayerIndex playerIndex;

            // Get our player and see if the pad is still connected
            int player = (int)ControllingPlayer.Value;
            // ControllingPlayer must be set here; reading Value on a null PlayerIndex? throws.
            GamePadState gamePadState = input.CurrentGamePadStates[player];
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                input.GamePadWasConnected[player];

            // Skip the score tally if the user hits the select button
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (!endScore)
                {
                    // If the tally has already finished, the press is consumed here and
                    // base.HandleInput is not called for it.
                    if (IsTotaled(iTotalScore, iHealthScore + iShardScore + iTimeScore + iKillScore))
                        return;
                    // Skipping plays one shot sound and stops the music before jumping to the
                    // final values.
                    CentroidGame.sfxAudio.PlaySound("shotgunshot");
                    CentroidGame.musicAudio.StopSound();
                    // Skip through 
                    iHealthScore = Campaign.Level.HealthScore;
                    iTimeScore = Campaign.Level.TimeScore;
                    iShardScore = Campaign.Level.ShardScore;
                    iKillScore = Campaign.Level.KillScore;
                    iTotalScore = iHealthScore + iTimeScore + iShardScore + iKillScore;
                    // Zeroing the timer keeps the two-second pause before Update saves, and Update
                    // still waits for the 4.5-second mark before it checks the totals.
                    transitionTimer = TimeSpan.Zero;
                    endScore = true;
                }
            }
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            // Draw the score book
            spriteBatch.Begin(SpriteSortMode.Texture, BlendState.AlphaBlend);
            // The background sits 40 pixels left of and 20 above the text position and is drawn 70
            // pixels taller than its texture, at 90 percent of the transition alpha.
            spriteBatch.Draw(t2dScoreBoardBackground,
                new Rectangle((int)v2ScoreBoardPos.X - 40, (int)v2ScoreBoardPos.Y - 20, t2dScoreBoardBackground.Width, t2dScoreBoardBackground.Height+70),
                Color.White * TransitionAlpha * 0.9f);
            spriteBatch.End();

            // Draw the score information
            spriteBatch.Begin();

            if (GamePlayScreen.bTutorial)
            {
                message = "\n\n\n             End of Tutorial" +
                    "\n\n\n            Next Up: Level 1";
            }
            else
            {
                // Campaign Total adds this level's running tally to Campaign.Score, which
                // LoadContent rebuilt from the earlier levels; Next Up shows the following level
                // number, or High Scores when IsNextLevel is false.
                message = string.Format("             End of Level " + Campaign.LevelCount.ToString() + "\n\n" +
                    "Difficulty:                     " + Campaign.Difficulty + "\n\n" +
                    "Multiplier:                     x" + Campaign.DifficultyMultiplier + "\n\n" +
                    "Health Bonus:                   " + iHealthScore.ToString() + "\n\n" +
                    "Time Bonus:                     " + iTimeScore.ToString() + "\n\n" +
                    "Shard Bonus:                    " + iShardScore.ToString() + "\n\n" +
                    "Kill Score:                     " + iKillScore.ToString() + "\n\n" +
                    "Level Total:                    " + iTotalScore.ToString() +
                    "\n\nCampaign Total:                 " + (iTotalScore + Campaign.Score).ToString() + "\n\n"
                    + "            Next Up: " + (Campaign.IsNextLevel(ScreenManager.Game.Services) ? "Level " + (Campaign.LevelCount+1).ToString() : "High Scores"));
            }
            spriteBatch.DrawString(scoreFont, message, v2ScoreBoardPos, Color.Black * TransitionAlpha);
            spriteBatch.End();

            // If the game is transitioning or pausing, fade it out to black
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // With the screen fully on and fully paused (TransitionAlpha 1, pauseAlpha 1) this
                // is Lerp(0, 1, 0.5) = 0.5, half dark; during a transition it rises toward 1 as
                // TransitionAlpha falls.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }
        #endregion

        #region Scoring
        /// <summary>
        /// Moves a tally toward its target by iPointsPerMilliSecond times the truncated frame
        /// half-milliseconds: at rate 2 and a 16 ms frame it adds 16. A step can pass the target,
        /// and the next call then clamps it back and returns before any sound.
        /// </summary>
        public void AddPoints(ref int initialAmount, int endAmount)
        {
            if (initialAmount >= endAmount)
            {
                // Set the initial amount to the end amount
                initialAmount = endAmount;
                return;
            }
            // Add the small amount of points per millisecond
            initialAmount = initialAmount + iPointsPerMilliSecond*(int)time;

            // Play a sound every 75 milliseconds
            if (fTimer >= 75)
            {
                // fTimer is shared by every AddPoints call in an update, so at most one of them
                // plays the sound and resets it.
                fTimer = 0;
                CentroidGame.sfxAudio.PlaySound("pistolshot");
            }
        }

        /// <summary>
        /// Returns end once start has reached it; otherwise returns start times the difficulty
        /// multiplier and time, each truncated to int, so a multiplier of 1.5 counts as 1.
        /// </summary>
        public int Multiplier(int start, int end)
        {
            // Multiply the score by one second times the difficulty multiplier
            if (start >= end) start = end;
            else start *= (int)Campaign.DifficultyMultiplier * (int)time;
            return start;
        }

        /// <summary>
        /// True once start has reached or passed end, so a zero or negative target counts as
        /// reached at once.
        /// </summary>
        public bool IsTotaled(int start, int end)
        {
            if (start >= end) return true;
            else return false;
        }
        #endregion
    }
}
