/*
 * Runs one campaign: one instance, backed mostly by static fields, owns the current level, score
 * and difficulty, turns controller input into player actions, and loads level files from
 * Content/Levels/<difficulty>/<n>.txt in index order. When the next index has no file, loading
 * wraps back to 0. Create must run before instance is used, and a level must be loaded through
 * LoadNextLevel or LoadLevel before Update, HandleInput or Draw, which all reach through the level
 * field. Saving and loading copy the static fields to and from the shared SaveGameData, which is
 * stored as XML in a storage container; when the container cannot be opened, only the in-memory
 * copy changes.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

using System.IO;

namespace Centroid
{
    /// <summary>
    /// Most state is static, so a new instance made by Create keeps the previous level and save
    /// data and resets only what its constructor sets.
    /// </summary>
    class Campaign
    {

        #region Fields

        /// <summary>
        /// Scales shard pickups (see Shard). It is set from the difficulty name: Easy 0.5, Normal
        /// 1.0, Hard 1.5; any other name leaves the previous value in place.
        /// </summary>
        static float fDifficultyMultiplier;
        /// <summary>
        /// Difficulty name, also used as the folder under Content/Levels that level files are read
        /// from, so it has to match that folder's name exactly.
        /// </summary>
        static string difficulty;
        static int iScore;
        /// <summary>
        /// Frame time kept from the last Update and used by HandleInput for firing and rising text,
        /// so Update needs to have run at least once before input is handled.
        /// </summary>
        GameTime gt;
        public static Campaign instance;

        // Whether to use the storage device
        public static bool savingEnabled = false;

        /// <summary>
        /// One container field is shared by SaveGame and LoadGame.
        /// </summary>
        static StorageContainer container;
        public static SaveGameData data = new SaveGameData();
        /// <summary>
        /// -1 means no level is loaded yet; the loaders pre-increment it, so starting from -1 they
        /// load level 0.
        /// </summary>
        static int levelIndex = -1;
        static Level level;

        public static LevelScoreList levelScores = new LevelScoreList();

        #endregion

        #region Constructor

        public static void Create(string difficulty)
        {
            instance = new Campaign(difficulty);
        }

        /// <summary>
        /// Takes the multiplier from the difficulty held in data, as LoadGame leaves it, but does
        /// not change the difficulty field that Update recomputes the multiplier from.
        /// </summary>
        public static void Create()
        {
            instance = new Campaign();
            switch (data._difficulty)
            {
                case "Easy":
                    fDifficultyMultiplier = 0.5f;
                    break;
                case "Normal":
                    fDifficultyMultiplier = 1.0f;
                    break;
                case "Hard":
                    fDifficultyMultiplier = 1.5f;
                    break;
            }
        }

        public static float DifficultyMultiplier
        {
            get { return fDifficultyMultiplier; }
            set { fDifficultyMultiplier = value; }
        }

        public static int Score
        {
            get { return iScore; }
            set { iScore = value; }
        }

        public static string Difficulty
        {
            get { return difficulty; }
            set { difficulty = value; }
        }

        /// <summary>
        /// Reads as one more than levelIndex, so index 2 reads as 3; the setter stores its value as
        /// the raw index, so setting -1 makes it read 0.
        /// </summary>
        public static int LevelCount
        {
            get
            {
                return levelIndex + 1;
            }
            set
            {
                levelIndex = value;
            }
        }

        public static Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// Resets the index to -1 and the score to zero, and reloads the per-level scores from the
        /// current storage device.
        /// </summary>
        Campaign(string Difficulty)
        {
            LevelCount = -1;
            iScore = 0;
            difficulty = Difficulty;
            levelScores.LoadScores(CentroidGame.deviceManager.Device);
        }

        Campaign()
        {
            LevelCount = -1;
            iScore = 0;
            levelScores.LoadScores(CentroidGame.deviceManager.Device);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Recomputes the multiplier from the difficulty name every frame, then advances the loaded
        /// level.
        /// </summary>
        public void Update(GameTime gameTime, IServiceProvider serviceProvider)
        {
            gt = gameTime;

            
            switch (difficulty)
            {
                case "Easy":
                    fDifficultyMultiplier = 0.5f;
                    break;
                case "Normal":
                    fDifficultyMultiplier = 1.0f;
                    break;
                case "Hard":
                    fDifficultyMultiplier = 1.5f;
                    break;
            }
            

            level.Update(gameTime);

        }

        /// <summary>
        /// Does nothing while the player is dead. ControllingPlayer must have a value, because both
        /// .Value and the int cast throw on null.
        /// </summary>
        public void HandleInput(InputState input, Player thePlayer, PlayerIndex? ControllingPlayer)
        {

            if (thePlayer.Alive)
            {

                // Aim up and aim down change the arm angle by 0.05 radians per frame, and the sign
                // of that change flips when the player faces left.
                if (input.AimUp(ControllingPlayer.Value))
                {                   
                    if (thePlayer.Facing == Player.Direction.Left)
                    {
                        thePlayer.ArmRotation += 0.05f;
                    }
                    else
                    {
                        thePlayer.ArmRotation -= 0.05f;
                    }
                }
                else if (input.AimDown(ControllingPlayer.Value))
                {
                    if (thePlayer.Facing == Player.Direction.Left)
                    {
                        thePlayer.ArmRotation -= 0.05f;
                    }
                    else
                    {
                        thePlayer.ArmRotation += 0.05f;
                    }
                }
                else if (input.Aimable(ControllingPlayer.Value))
                {
                    // Past a 0.2 stick dead zone, the angle is the negated Atan2 of the stick; for
                    // example, stick (0,1) gives -π/2. Inside the dead zone it snaps to ±0.1, and
                    // the sign depends on the weapon type.
                    if (thePlayer.Facing == Player.Direction.Right || thePlayer.Facing == Player.Direction.UpRight)
                    {
                        if (thePlayer.CurWeapon != null)
                        {
                            if (input.Aim(ControllingPlayer.Value).Length() > .2f)
                                thePlayer.ArmRotation = -(float)Math.Atan2(input.Aim(ControllingPlayer.Value).Y, input.Aim(ControllingPlayer.Value).X);
                            else
                            {
                                // Throwing a grenade, 1 angle? Fire a bullet, 2 angle.
                                if (thePlayer.CurWeapon.weaponType == Weapon.WeaponType.Projectile)
                                    thePlayer.ArmRotation = -0.1f;
                                else
                                    thePlayer.ArmRotation = 0.1f;
                            }
                        }
                    }
                    // Facing left, both stick components are negated before the same Atan2, so
                    // stick (-1,0) gives an angle of 0 rather than π.
                    if (thePlayer.Facing == Player.Direction.Left || thePlayer.Facing == Player.Direction.UpLeft)
                    {
                        if (thePlayer.CurWeapon != null)
                        {
                            if (input.Aim(ControllingPlayer.Value).Length() > .2f)
                                thePlayer.ArmRotation = -(float)Math.Atan2(-input.Aim(ControllingPlayer.Value).Y, -input.Aim(ControllingPlayer.Value).X);
                            else
                            {
                                // Throwing a grenade, 1 angle? Fire a bullet, 2 angle.
                                if (thePlayer.CurWeapon.weaponType == Weapon.WeaponType.Projectile)
                                    thePlayer.ArmRotation = 0.1f;
                                else
                                    thePlayer.ArmRotation = -0.1f;
                            }
                        }
                    }
                }

                // Each frame a walk input is held adds 0.4 to horizontal velocity in that
                // direction, and with no walk input the horizontal velocity drops to 0 at once.
                // The walking states are set only while the player is grounded.
                if (input.IsWalkLeft(ControllingPlayer.Value))
                {
                    thePlayer.Facing = Player.Direction.Left;
                    thePlayer.v2Velocity.X -= 0.4f;
                    if (thePlayer.Grounded)
                        thePlayer.CurState = Player.State.WalkingLeft;
                }
                else if (input.IsWalkRight(ControllingPlayer.Value))
                {
                    thePlayer.Facing = Player.Direction.Right;
                    thePlayer.v2Velocity.X += 0.4f;
                    if (thePlayer.Grounded)
                        thePlayer.CurState = Player.State.WalkingRight;
                }
                else
                {
                    thePlayer.v2Velocity.X = 0;
                    if (thePlayer.Grounded)
                        level.Player.CurState = Player.State.Standing;
                }

                // Face inputs are read after walking, so they override the facing that walking
                // just set.
                if (input.IsFaceRight(ControllingPlayer.Value))
                {
                    thePlayer.Facing = Player.Direction.Right;
                }

                if (input.IsFaceLeft(ControllingPlayer.Value))
                {
                    thePlayer.Facing = Player.Direction.Left;
                }

                // Facing one way while the move axis points the other way adds 0.4 toward the move
                // direction and, on the ground, picks the look-behind walk state.
                if (input.IsFaceRight(ControllingPlayer.Value) && input.Move(ControllingPlayer.Value) < 0)
                {
                    thePlayer.v2Velocity.X -= 0.4f;
                    if (thePlayer.Grounded)
                    {
                        thePlayer.CurState = Player.State.WalkingLeftLookBehind;
                    }
                }

                if (input.IsFaceLeft(ControllingPlayer.Value) && input.Move(ControllingPlayer.Value) > 0)
                {
                    thePlayer.v2Velocity.X += 0.4f;
                    if (thePlayer.Grounded)
                    {
                        thePlayer.CurState = Player.State.WalkingRightLookBehind;
                    }
                }

                // Fires only while a weapon is active. Projectile weapons are thrown by the player
                // and the rest fire from the weapon, both using the frame time kept by Update.
                if (thePlayer.ActiveWeapon)
                {
                    if (input.IsFire(ControllingPlayer.Value))
                    {
                        if (thePlayer.CurWeapon.weaponType == Weapon.WeaponType.Projectile)
                            thePlayer.Throw(gt);
                        else thePlayer.CurWeapon.Fire(gt);
                    }
                }

                // One press picks up every weapon whose box overlaps the player and adds its HUD
                // bullets before grabbing it. The weapon's name then rises as text, black for
                // weapon index 6 or below and gold above that.
                if (input.IsGrab(ControllingPlayer))
                {
                    foreach (Weapon w in level.weapons)
                    {
                        if (thePlayer.BoundingRectangle.Intersects(w.BoundingBox))
                        {
                            GamePlayScreen.hud.AddHUDBullets(w, thePlayer);
                            thePlayer.GrabWeapon(w);
                            if (w.weaponIndex <= 6)
                                level.textColor = Color.Black;
                            else
                                level.textColor = Color.Gold;
                            level.textemitter.AddTextParticles(1, w.Name);
                            level.textemitter.EmitUp(gt, thePlayer.Position, 0.1f, TimeSpan.FromMilliseconds(1000));
                        }
                    }
                }

                if (input.IsJump((int)ControllingPlayer))
                {
                    thePlayer.Jump(new Vector2(0f, thePlayer.JumpPower));
                }

                if (input.IsReload((int)ControllingPlayer))
                {
                    thePlayer.Reload();
                }

                if (input.IsDrop(ControllingPlayer))
                {
                    thePlayer.DropWeapon();
                }

                // Each press steps zoomState to the next enum value, and anything past Large wraps
                // to Small.
                if (input.IsZoom(ControllingPlayer))
                {
                    level.zoomState++;
                    if (level.zoomState > Level.ZoomState.Large)
                        level.zoomState = Level.ZoomState.Small;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            level.Draw(gameTime, spriteBatch);
        }

        #endregion

        #region Level Progression

        /// <summary>
        /// Loads the level after levelIndex under the current difficulty, wrapping to 0 when that
        /// file is missing, and throws if not even 0.txt exists. The old level is disposed first,
        /// and the new player gets the weapon index held in data.
        /// </summary>
        public void LoadNextLevel(IServiceProvider serviceProvider)
        {
            // Find the path of the next level.
            CentroidGame.musicAudio.StopSound();
            // The track is chosen before the index moves, as LevelCount mod 5: from index 6,
            // LevelCount 7 plays music_2 while level 7 loads.
            CentroidGame.musicAudio.PlaySound("music_" + LevelCount % 5);
            string levelPath;
            while (true)
            {

                // Try to find the next level. They are identified by name.
                levelPath = string.Format("{0}.txt", ++levelIndex);
                // For example, index 4 on Normal gives Content/Levels/Normal/4.txt.
                levelPath = Path.Combine("Levels/", difficulty + "/" + levelPath);
                levelPath = Path.Combine("Content/", levelPath);

                if (File.Exists(levelPath))
                    break;

                // If there isn't even a level 0, give up.
                // Or, if we can't find the next level, loop back around to the
                // first one.
                if (levelIndex == 0)
                    throw new Exception("No levels found.");

                // Setting -1 makes the next pre-increment try 0. For example, with files 0 to 3,
                // starting from index 3 the loop tries 4, fails, resets, and then loads 0.
                levelIndex = -1;
            }

            // Unloads the content for the current level before loading the next one.
            if (level != null)
                level.Dispose();

            // Create the new level.
            level = new Level(serviceProvider, levelPath);

            level.Player.WeaponIndex = data._weaponIndex;
        }

        /// <summary>
        /// Loads the level after LevelIndex, not LevelIndex itself, because the loop
        /// pre-increments. Before that, the score is rebuilt from the stored per-level scores:
        /// LoadLevel(2) sums Scores[0] through Scores[2] and then loads 3.txt.
        /// </summary>
        public void LoadLevel(IServiceProvider serviceProvider, int LevelIndex)
        {
            levelIndex = LevelIndex;

            levelScores.LoadScores(CentroidGame.deviceManager.Device);

            Score = 0;
            // Scores must hold at least LevelIndex + 1 entries for this sum.
            for (int i = 0; i < LevelCount; i++)
            {
                Score += levelScores.Scores[i].score;
            }

            // Same track rule as LoadNextLevel: LevelCount mod 5, taken before the increment.
            CentroidGame.musicAudio.PlaySound("music_" + LevelCount % 5);
            string levelPath;
            while (true)
            {

                // Try to find the next level. They are identified by name.
                levelPath = string.Format("{0}.txt", ++levelIndex);
                levelPath = Path.Combine("Levels/", difficulty + "/" + levelPath);
                levelPath = Path.Combine("Content/", levelPath);

                if (File.Exists(levelPath))
                    break;

                // If there isn't even a level 0, give up.
                // Or, if we can't find the next level, loop back around to the
                // first one.
                if (levelIndex == 0)
                    throw new Exception("No levels found.");

                levelIndex = -1;
            }

            // Unloads the content for the current level before loading the next one.
            if (level != null)
                level.Dispose();

            // Create the new level.
            level = new Level(serviceProvider, levelPath);

            level.Player.WeaponIndex = data._weaponIndex;
        }


        /// <summary>
        /// Steps the index back one so that LoadNextLevel's pre-increment lands on the same index;
        /// the level is rebuilt from its file and the score is left unchanged.
        /// </summary>
        public void ReloadCurrentLevel(IServiceProvider serviceProvider)
        {
            --levelIndex;
            LoadNextLevel(serviceProvider);
        }

        #endregion

        #region Save/Load

        /// <summary>
        /// Resets data to a fresh campaign without touching storage: no current or highest level,
        /// color taken from the options screen, and the current difficulty.
        /// </summary>
        public static void InitializeGame(StorageDevice device)
        {
            data._levelIndex = -1;
            data._maxlevelIndex = -1;
            data._color = OptionsMenuScreen.thePlayerColor;
            data._difficulty = difficulty;
            data._score = 0;
            data._tutorialCompleted = false;
            data._weaponIndex = 0;
        }

        /// <summary>
        /// Copies the live campaign state into data and writes it as XML to CampaignGameSave.sav in
        /// the Centroid container.
        /// </summary>
        public static void SaveGame(StorageDevice device)
        {
            IAsyncResult result;
            try
            {
                // If opening the container throws, the catch still copies the state into data, so
                // the in-memory save is current, but nothing is written.
                result = device.BeginOpenContainer("Centroid", null, null);
            }
            catch { data._levelIndex = levelIndex; if (levelIndex >= data._maxlevelIndex) data._maxlevelIndex = levelIndex; data._color = OptionsMenuScreen.thePlayerColor; data._difficulty = difficulty; data._score = iScore; if (data._tutorialCompleted) { if (level != null) { if (level.Player.CurWeapon != null) data._weaponIndex = level.Player.CurWeapon.weaponIndex; } } else data._weaponIndex = 0;             data._tutorialCompleted = !GamePlayScreen.bTutorial; return; }
            // Blocks the calling thread until the container is open.
            result.AsyncWaitHandle.WaitOne();
            string filename = "CampaignGameSave.sav";
            // using lets the container and file go on every way out, a failed read or write too.
            using StorageContainer opened = container = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();
            
            data._levelIndex = levelIndex;
            if (levelIndex >= data._maxlevelIndex) data._maxlevelIndex = levelIndex;
            data._color = OptionsMenuScreen.thePlayerColor;
            data._difficulty = difficulty;
            data._score = iScore;
            // The weapon is recorded only if data already had the tutorial marked done, because
            // that flag is updated after this check; otherwise it is saved as 0. A missing level
            // or weapon keeps the old index.
            if (data._tutorialCompleted)
            {
                if (level != null)
                {
                    if (level.Player.CurWeapon != null)
                        data._weaponIndex = level.Player.CurWeapon.weaponIndex;
                }
            }
            else
                data._weaponIndex = 0;
            // Marks the tutorial done whenever play is not in tutorial mode.
            data._tutorialCompleted = !GamePlayScreen.bTutorial;

            using Stream stream = container.CreateFile(filename);

            // Convert the object to XML data and put it in the stream
            XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
            // The whole SaveGameData object is written, so all of its public fields go into the
            // file.
            serializer.Serialize(stream, data);

            // Close the file
            stream.Close();

            // Dispose the container, to commit changes
            container.Dispose();
            
        }

        /// <summary>
        /// Reads CampaignGameSave.sav into data, then applies color, difficulty, level index, score
        /// and, if a level is loaded, the weapon index. With no save file, nothing changes.
        /// </summary>
        public static void LoadGame(StorageDevice device)
        {
            IAsyncResult result;
            try
            {
                // If opening the container throws, the catch applies whatever data already holds.
                result = device.BeginOpenContainer("Centroid", null, null);
            }
            catch { OptionsMenuScreen.thePlayerColor = data._color; difficulty = data._difficulty; levelIndex = data._levelIndex; iScore = data._score; if (level != null) level.Player.WeaponIndex = data._weaponIndex; return; }

            result.AsyncWaitHandle.WaitOne();

            // using lets the container and file go on every way out, a failed read or write too.
            using StorageContainer opened = container = device.EndOpenContainer(result);
            
            result.AsyncWaitHandle.Close();

            string filename = "CampaignGameSave.sav";

            // Check to see whether the save exists.
            if (!container.FileExists(filename))
            {
                // If not, dispose of the container and return
                container.Dispose();
                return;
            }

            // Open the file.
            using Stream stream = container.OpenFile(filename, FileMode.Open);

            // Read the data from the file.
            XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
            // Replaces data with a new object, so any reference still pointing at the old
            // SaveGameData does not see the loaded values.
            data = (SaveGameData)serializer.Deserialize(stream);

            // Apply loaded data.
            OptionsMenuScreen.thePlayerColor = data._color;
            difficulty = data._difficulty;
            // The saved index is the level that was current when saving, so a following
            // LoadNextLevel continues with the level after it.
            levelIndex = data._levelIndex;
            iScore = data._score;
            if (level != null)
                level.Player.WeaponIndex = data._weaponIndex;

            // Close the file.
            stream.Close();

            // Dispose the container, to commit changes.
            container.Dispose();
        }

        /// <summary>
        /// Reports whether the save file exists, and also returns false when the container cannot
        /// be opened.
        /// </summary>
        static public bool FileExists(StorageDevice device)
        {
            IAsyncResult result;
            try
            {
                result = device.BeginOpenContainer("Centroid", null, null);
            }
            catch { return false; }

            result.AsyncWaitHandle.WaitOne();

            string filename = "CampaignGameSave.sav";

            StorageContainer container = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();

            // Check to see whether the save exists.
            if (container.FileExists(filename))
            {
                // Dispose the container.
                container.Dispose();
                return true;
            }
            else
            {
                // Dispose the container.
                container.Dispose();
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Checks only levelIndex + 1 under the current difficulty, without wrapping or changing
        /// levelIndex; the loop returns on its first pass. For example, index 4 on Hard checks
        /// Content/Levels/Hard/5.txt. It also updates the sound-effect audio.
        /// </summary>
        public static bool IsNextLevel(IServiceProvider serviceProvider)
        {
            string levelPath;
            int levelIndextemp = levelIndex;
            CentroidGame.sfxAudio.Update();
            while (true)
            {
                // Try to find the next level. They are identified by name.
                levelPath = string.Format("{0}.txt", ++levelIndextemp);
                levelPath = Path.Combine("Levels/", difficulty + "/" + levelPath);
                levelPath = Path.Combine("Content/", levelPath);

                if (File.Exists(levelPath))
                    return true;
                else
                    return false;
            }
        }
    }
}
