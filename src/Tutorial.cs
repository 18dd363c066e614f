/*
 * Runs the tutorial level through one shared instance that holds the hint text and a static Level,
 * which LoadTutorialLevel must build before Update or Draw use it. Update picks the hint from how
 * far right the player has walked and then updates the level, HandleInput turns controller input
 * into movement, aiming, weapon use and camera zoom, and Draw renders the level with the hint and
 * skip prompt boxes on top. HandleInput reads the GameTime stored by Update, so Update has to run
 * first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Centroid
{
    class Tutorial
    {
        /// <summary>
        /// Characters concatenated into hint and prompt strings drawn with the button text font,
        /// rather than shown as literal letters.
        /// </summary>
        public const char AButton = '!';
        public const char BButton = '"';
        public const char XButton = '#';
        public const char YButton = '$';
        public const char LS = '%';
        public const char RS = '&';
        public const char LT = '(';
        public const char RT = ')';
        public const char LB = '*';
        public const char RB = '+';
        public const char Select = ',';
        public const char Start = '-';
        public const char DPad = '.';

        /// <summary>
        /// Milliseconds the skip button has been held without release; it resets to zero as soon as
        /// the button is let go.
        /// </summary>
        private float skipTimer;

        SpriteFont font;

        Texture2D t2dTutorialBackGround;
        /// <summary>
        /// Set only by Create, which replaces any earlier instance.
        /// </summary>
        public static Tutorial instance;

        string tutorialText = " ";
        string skipText = " ";

        int tutorialIndex = 1; //tutorial menu which we switch between to display tutorial text

        /// <summary>
        /// Last GameTime passed to Update, used by HandleInput for the skip timer, firing and the
        /// grab text particles.
        /// </summary>
        GameTime gt;

        /// <summary>
        /// Static, so the level is shared by all instances and replaced on each LoadTutorialLevel
        /// call.
        /// </summary>
        private static Level level;
        public static Level Level
        {
            get
            {
                return level;
            }
        }

        public static void Create(ContentManager content)
        {
            instance = new Tutorial(content);
        }

        /// <summary>
        /// Private, so instances come only through Create.
        /// </summary>
        private Tutorial(ContentManager content)
        {
            font = content.Load<SpriteFont>("HUD//buttontext");
            // ContentManager returns the same cached font object for a repeated asset name, so
            // this line spacing also applies to other users of this font loaded through the same
            // manager, such as ControlScreen.
            font.LineSpacing = 42;
            skipText = "Hold " + YButton + " to Skip";

            skipTimer = 0;

            t2dTutorialBackGround = content.Load<Texture2D>("HUD//ScoreBackground");
        }

        public void Update(GameTime gameTime, IServiceProvider serviceProvider)
        {
            // The hint is chosen from the index set on the previous call, so a change of section
            // shows one frame later; any index outside 1 to 11 shows a blank.
            switch (tutorialIndex)
            {
                case 1://move
                    tutorialText = "Use " + LS + " to Move";
                    break;
                case 2://jump
                    tutorialText = "Press " + AButton + " or " + LT + " to jump";
                    break;
                case 3://camera
                    tutorialText = "Press " + YButton + " to change camera zoom";
                    break;
                case 4://Platform
                    tutorialText = "You can jump through the bottom of platforms\n but the ground is solid";
                    break;
                case 5://grab
                    tutorialText = "Press " + XButton + " to Pick up Weapons\n Press " + BButton + " to Drop Weapons";
                    break;
                case 6://aim
                    tutorialText = "Use " + RS + " to aim Weapon";
                    break;
                case 7://fire/reload
                    tutorialText = "Fire the Weapon with " + RT + "\n Reload with " + RB;
                    break;
                case 8://shoot 
                    tutorialText = "Shoot the Centroids";
                    break;
                case 9://hole
                    tutorialText = "Watch out for Holes\n If you fall to the bottom you will die";
                    break;
                case 10://health/ammo
                    tutorialText = "Walk over items to obtain Ammo Health\n Shards etc";
                    break;
                case 11://end
                    tutorialText = "Walk all the way to the right to beat the Level";
                    break;
                default:
                    tutorialText = " ";
                    break;
            }

            // Checks run from left to right and the last one passed wins, e.g. X = 3300 passes up
            // to 3200 and gives 7. Below 896 none pass and the index keeps its last value, so it
            // is 1 only if the player has never reached 896.
            if (level.Player.Position.X >= 896)
                tutorialIndex = 2;
            if (level.Player.Position.X >= 1408)
                tutorialIndex = 3;
            if (level.Player.Position.X >= 1920)
                tutorialIndex = 4;
            if (level.Player.Position.X >= 2496)
                tutorialIndex = 5;
            if (level.Player.Position.X >= 2816)
                tutorialIndex = 6;
            if (level.Player.Position.X >= 3200)
                tutorialIndex = 7;
            if (level.Player.Position.X >= 3584)
                tutorialIndex = 8;
            if (level.Player.Position.X >= 4224)
                tutorialIndex = 9;
            if (level.Player.Position.X >= 4864)
                tutorialIndex = 10;
            if (level.Player.Position.X >= 6080)
                tutorialIndex = 11;

            // Stored here because HandleInput has no GameTime parameter.
            gt = gameTime;

            level.Update(gameTime);
        }

        /// <summary>
        /// Handles user input and allows the movement of the player
        /// </summary>
        public void HandleInput(InputState input, Player thePlayer, Nullable<PlayerIndex> ControllingPlayer)
        {
            // Holding skip adds each frame's milliseconds; after 2000 ms of continuous holding the
            // player is moved to X = (level.Width + 1) × Tile.Width, one tile beyond Level.Width
            // tiles.
            if (input.IsSkip(ControllingPlayer.Value))
            {
                skipTimer += gt.ElapsedGameTime.Milliseconds;
                if (skipTimer >= 2000)
                    thePlayer.v2Position.X = (level.Width + 1) * Tile.Width;
            }
            else
            {
                skipTimer = 0;
            }

            // Aiming, moving, weapons, jumping and zoom are all ignored while the player is not
            // alive; skipping above still works.
            if (thePlayer.Alive)
            {

                //Rotate the arm
                if (input.AimUp(ControllingPlayer.Value))
                {
                    // Aim up and aim down change the arm angle by 0.05 radians per frame, with the
                    // sign flipped by facing, so the same input turns the arm the opposite numeric
                    // way when facing left.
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
                else
                {
                    // Stick aiming applies only when neither aim up nor aim down is held and the
                    // player carries a weapon.
                    if (input.Aimable(ControllingPlayer.Value))
                    {
                        if (thePlayer.Facing == Player.Direction.Right || thePlayer.Facing == Player.Direction.UpRight)
                        {
                            // The stick's Y is negated into the angle because thumbstick Y is
                            // positive upward while screen Y grows downward; e.g. stick (0, 1)
                            // gives −π/2, pointing up on screen. Inside the 0.2 dead zone the arm
                            // falls back to a small ±0.1 rest angle chosen by weapon type.
                            if (thePlayer.CurWeapon != null)
                            {
                                //Direct controll of the stick based rotation
                                if (input.Aim(ControllingPlayer.Value).Length() > 0.2f)
                                    thePlayer.ArmRotation = -(float)Math.Atan2(input.Aim(ControllingPlayer.Value).Y, input.Aim(ControllingPlayer.Value).X);
                                else
                                {
                                    if (thePlayer.CurWeapon.weaponType == Weapon.WeaponType.Projectile)
                                        thePlayer.ArmRotation = -0.1f;
                                    else
                                        thePlayer.ArmRotation = 0.1f;
                                }
                            }
                        }
                        // Facing left, both stick components are negated so the angle is measured
                        // from the left-pointing direction; stick (−1, 0) gives 0, and the rest
                        // angles take the opposite signs from the right-facing case.
                        if (thePlayer.Facing == Player.Direction.Left || thePlayer.Facing == Player.Direction.UpLeft)
                        {
                            if (thePlayer.CurWeapon != null)
                            {
                                //Direct controll of the stick based rotation
                                if (input.Aim(ControllingPlayer.Value).Length() > 0.2f)
                                    thePlayer.ArmRotation = -(float)Math.Atan2(-input.Aim(ControllingPlayer.Value).Y, -input.Aim(ControllingPlayer.Value).X);
                                else
                                {
                                    if (thePlayer.CurWeapon.weaponType == Weapon.WeaponType.Projectile)
                                        thePlayer.ArmRotation = 0.1f;
                                    else
                                        thePlayer.ArmRotation = -0.1f;
                                }
                            }
                        }
                    }
                }


                //Move left and right
                if (input.IsWalkLeft(ControllingPlayer.Value))
                {
                    // Each frame a walk direction is held adds 0.4 to horizontal velocity; with no
                    // walk input the horizontal velocity is zeroed at once, so there is no sliding
                    // to a stop.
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
                    thePlayer.v2Velocity.X = 0f;
                    if (thePlayer.Grounded)
                        level.Player.CurState = Player.State.Standing;
                }

                // Face input runs after walking, so it overrides the facing the walk branch set.
                if (input.IsFaceRight(ControllingPlayer.Value))
                {
                    thePlayer.Facing = Player.Direction.Right;
                }
                if (input.IsFaceLeft(ControllingPlayer.Value))
                {
                    thePlayer.Facing = Player.Direction.Left;
                }

                // When facing one way while the move axis points the other, another 0.4 is added
                // toward the move direction on top of the walk branch, and a grounded player gets
                // the look-behind walking state.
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

                // Firing needs an active weapon; the weapon's own timers and ammo decide whether a
                // shot actually leaves.
                if (thePlayer.ActiveWeapon)
                {
                    if (input.IsFire(ControllingPlayer.Value))
                        thePlayer.CurWeapon.Fire(gt);
                }


                // Every weapon overlapping the player is handled in this loop, each one adding HUD
                // bullets, a black name label rising from the player for 1000 ms, and a grab.
                if (input.IsGrab(ControllingPlayer))
                {
                    foreach (Weapon w in level.weapons)
                    {
                        if (thePlayer.BoundingRectangle.Intersects(w.BoundingBox))
                        {
                            GamePlayScreen.hud.AddHUDBullets(w, thePlayer);
                            thePlayer.Level.textemitter.AddTextParticles(1, w.Name);
                            thePlayer.Level.textColor = Color.Black;
                            thePlayer.Level.textemitter.EmitUp(gt, thePlayer.Position, 0.1f, TimeSpan.FromMilliseconds(1000));
                            thePlayer.GrabWeapon(w);
                        }
                    }
                }

                if (input.IsJump((int)ControllingPlayer.Value))
                {
                    thePlayer.Jump(new Vector2(0, thePlayer.JumpPower));
                }

                //Reload
                if (input.IsReload((int)ControllingPlayer.Value))
                {
                    thePlayer.Reload();
                }

                if (input.IsDrop(ControllingPlayer))
                {
                    thePlayer.DropWeapon();
                }

                // Each zoom press advances to the next ZoomState in declaration order and wraps
                // from Large back to Small.
                if (input.IsZoom(ControllingPlayer))
                {
                    level.zoomState += 1;
                    if (level.zoomState > Level.ZoomState.Large)
                        level.zoomState = Level.ZoomState.Small;
                }

            }

        }

        /// <summary>
        /// The level is always drawn; the hint boxes and text appear only while
        /// GamePlayScreen.isActive is set.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            level.Draw(gameTime, spriteBatch); //The Level

            if (GamePlayScreen.isActive)
            {
                // The boxes use the chosen player colour at alpha 150, and the listed light
                // colours get black text while the rest get white, keeping the hint readable.
                Color textBackColor = OptionsMenuScreen.playerColor;
                textBackColor.A = 150;

                Color fontColor = (OptionsMenuScreen.playerColor == Color.Silver || OptionsMenuScreen.playerColor == Color.Yellow ||
                 OptionsMenuScreen.playerColor == Color.Cyan || OptionsMenuScreen.playerColor == Color.Orange || OptionsMenuScreen.playerColor == Color.Turquoise) ? Color.Black : Color.White;

                // Boxes and text use separate batches so all boxes finish before any text is drawn
                // over them; the hint sits 30 and 10 pixels inside the top box and the skip prompt
                // 10 and 10 inside the lower box.
                spriteBatch.Begin();

                spriteBatch.Draw(t2dTutorialBackGround, new Rectangle(320, 130, 630, 100), textBackColor);
                spriteBatch.Draw(t2dTutorialBackGround, new Rectangle(90, 640, 235, 80), textBackColor);

                spriteBatch.End();

                spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

                spriteBatch.DrawString(font, tutorialText, new Vector2(350, 140), fontColor);
                spriteBatch.DrawString(font, skipText, new Vector2(100, 650), fontColor);
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Loads the level and ready all necessary variables and managers
        /// </summary>
        public void LoadTutorialLevel(IServiceProvider serviceProvider)
        {
            // Restarts the music with the intro track, then builds a new Level from the fixed
            // tutorial file, replacing the shared static level.
            CentroidGame.musicAudio.StopSound();
            CentroidGame.musicAudio.PlaySound("intromusic");

            string levelPath = @"Content/Levels/Tutorial.txt";

            level = new Level(serviceProvider, levelPath);
        }

    }
}
