using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

// Controls (keyboard is shared by all players: with no controlling player it counts as One)
// Action                 Pad                          Keyboard
// Menu up/down/left/right DPad or left stick          Arrow keys
// Select / Start         A or Start                   Enter
// Back                   B or Back                    Escape
// Pause                  Start                        Escape
// Walk                   Left stick                   A / D
// Face left/right        Right stick left/right       Left / Right arrow
// Aim                    Right stick                  -
// Raise/lower arm (held) DPad up/down                 Up / Down arrow
// Jump (hold = higher)   A or LT                      Space
// Fire (held)            RT                           F
// Reload                 RB                           R
// Grab weapon            X                            E
// Drop weapon            B                            Q
// Camera zoom            Y                            Z
// Skip tutorial (hold 2s) Y                           Tab

namespace Centroid
{
    /// <summary>
    /// This frame's and last frame's keyboard and pad states per player, and the game's actions
    /// read from them. A "new" press is down now and was up last frame.
    /// </summary>
    class InputState
    {
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        /// <summary>
        /// Set once a pad has been seen, so unplugging it can pause the game.
        /// </summary>
        public readonly bool[] GamePadWasConnected = new bool[MaxInputs];

        public void Update()
        {
            KeyboardState keyboard = Keyboard.GetState();
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentKeyboardStates[i] = keyboard;
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
                if (CurrentGamePadStates[i].IsConnected)
                    GamePadWasConnected[i] = true;
            }
        }

        #region Helpers
        bool Down(int i, Keys key, params Buttons[] buttons)
        {
            if (CurrentKeyboardStates[i].IsKeyDown(key))
                return true;
            foreach (Buttons b in buttons)
                if (CurrentGamePadStates[i].IsButtonDown(b))
                    return true;
            return false;
        }

        bool New(int i, Keys key, params Buttons[] buttons)
        {
            if (CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key))
                return true;
            foreach (Buttons b in buttons)
                if (CurrentGamePadStates[i].IsButtonDown(b) && LastGamePadStates[i].IsButtonUp(b))
                    return true;
            return false;
        }

        /// <summary>
        /// Tests the controlling player, or every player in turn when it is null; playerIndex is
        /// the player who passed.
        /// </summary>
        bool Any(PlayerIndex? controllingPlayer, Func<int, bool> test, out PlayerIndex playerIndex)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if ((controllingPlayer == null || (int)controllingPlayer.Value == i) && test(i))
                {
                    playerIndex = (PlayerIndex)i;
                    return true;
                }
            }
            playerIndex = controllingPlayer ?? PlayerIndex.One;
            return false;
        }

        bool Any(PlayerIndex? controllingPlayer, Func<int, bool> test)
        {
            PlayerIndex playerIndex;
            return Any(controllingPlayer, test, out playerIndex);
        }
        #endregion

        #region Menus
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return Any(controllingPlayer, i => New(i, Keys.Enter, Buttons.A, Buttons.Start), out playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return Any(controllingPlayer, i => New(i, Keys.Escape, Buttons.B, Buttons.Back), out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            return Any(controllingPlayer, i => New(i, Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp));
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            return Any(controllingPlayer, i => New(i, Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown));
        }

        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            return Any(controllingPlayer, i => New(i, Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft));
        }

        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            return Any(controllingPlayer, i => New(i, Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight));
        }

        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            return Any(controllingPlayer, i => New(i, Keys.Escape, Buttons.Start));
        }
        #endregion

        #region Play
        /// <summary>
        /// Walking: left stick X, or -1 / 1 for A / D.
        /// </summary>
        public float Move(PlayerIndex player)
        {
            int i = (int)player;
            float x = CurrentGamePadStates[i].ThumbSticks.Left.X;
            if (CurrentKeyboardStates[i].IsKeyDown(Keys.A))
                x -= 1;
            if (CurrentKeyboardStates[i].IsKeyDown(Keys.D))
                x += 1;
            return MathHelper.Clamp(x, -1, 1);
        }

        public bool IsWalkLeft(PlayerIndex player)
        {
            return Move(player) < 0;
        }

        public bool IsWalkRight(PlayerIndex player)
        {
            return Move(player) > 0;
        }

        /// <summary>
        /// The right stick; the keyboard turns the arm with AimUp / AimDown instead.
        /// </summary>
        public Vector2 Aim(PlayerIndex player)
        {
            return CurrentGamePadStates[(int)player].ThumbSticks.Right;
        }

        /// <summary>
        /// While the right stick is pushed, and the frame it is let go, when the arm returns to
        /// its rest angle.
        /// </summary>
        public bool Aimable(PlayerIndex player)
        {
            return Aim(player) != Vector2.Zero || LastGamePadStates[(int)player].ThumbSticks.Right != Vector2.Zero;
        }

        public bool AimUp(PlayerIndex player)
        {
            return Down((int)player, Keys.Up, Buttons.DPadUp);
        }

        public bool AimDown(PlayerIndex player)
        {
            return Down((int)player, Keys.Down, Buttons.DPadDown);
        }

        public bool IsFaceLeft(PlayerIndex player)
        {
            return Aim(player).X < 0 || CurrentKeyboardStates[(int)player].IsKeyDown(Keys.Left);
        }

        public bool IsFaceRight(PlayerIndex player)
        {
            return Aim(player).X > 0 || CurrentKeyboardStates[(int)player].IsKeyDown(Keys.Right);
        }

        public bool IsFire(PlayerIndex player)
        {
            return Down((int)player, Keys.F) || CurrentGamePadStates[(int)player].Triggers.Right > 0.5f;
        }

        /// <summary>
        /// Held, since holding jump jumps higher.
        /// </summary>
        public bool IsJump(int player)
        {
            return Down(player, Keys.Space, Buttons.A) || CurrentGamePadStates[player].Triggers.Left > 0.5f;
        }

        public bool IsReload(int player)
        {
            return New(player, Keys.R, Buttons.RightShoulder);
        }

        public bool IsGrab(PlayerIndex? controllingPlayer)
        {
            return Any(controllingPlayer, i => New(i, Keys.E, Buttons.X));
        }

        public bool IsDrop(PlayerIndex? controllingPlayer)
        {
            return Any(controllingPlayer, i => New(i, Keys.Q, Buttons.B));
        }

        public bool IsZoom(PlayerIndex? controllingPlayer)
        {
            return Any(controllingPlayer, i => New(i, Keys.Z, Buttons.Y));
        }

        /// <summary>
        /// Held: the tutorial times the hold.
        /// </summary>
        public bool IsSkip(PlayerIndex player)
        {
            return Down((int)player, Keys.Tab, Buttons.Y);
        }
        #endregion
    }
}
