/*
 * Checks how InputState turns keyboard and gamepad states into menu and game actions without real
 * devices. Step writes the per-player state arrays directly, shifting current into last as a frame
 * would, and the two Pad helpers build pad states either from buttons or from sticks and triggers.
 * The cases cover the difference between a fresh press and a held control, how naming a
 * controlling player narrows which input is heard, and that each action answers to both one key
 * and one pad control.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Centroid.Tests
{
    public class InputStateTests
    {
        /// <summary>
        /// A frame as InputState.Update makes it: the current states become the last ones; then player `player`
        /// has these keys and this pad, the others nothing.
        /// </summary>
        static void Step(InputState input, KeyboardState keys, GamePadState pad = default, int player = 0)
        {
            // Every slot is shifted, not only the named player's, so a player who pressed
            // something last frame and is not named now reads as released.
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                input.LastKeyboardStates[i] = input.CurrentKeyboardStates[i];
                input.LastGamePadStates[i] = input.CurrentGamePadStates[i];
                input.CurrentKeyboardStates[i] = i == player ? keys : default;
                input.CurrentGamePadStates[i] = i == player ? pad : default;
            }
        }

        static GamePadState Pad(params Buttons[] buttons)
        {
            // Sticks and triggers at rest, so only the listed buttons are down.
            return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
        }

        static GamePadState Pad(Vector2 leftStick, Vector2 rightStick, float leftTrigger = 0, float rightTrigger = 0)
        {
            return new GamePadState(leftStick, rightStick, leftTrigger, rightTrigger, new Buttons[0]);
        }

        [Fact]
        public void A_menu_press_counts_on_its_first_frame_only_while_jump_counts_while_held()
        {
            InputState input = new InputState();
            PlayerIndex who;
            foreach (var (keys, pad) in new[] { (new KeyboardState(Keys.Enter, Keys.Space), default(GamePadState)),
                                                 (default(KeyboardState), Pad(Buttons.A)) })
            {
                // A blank frame first makes the next one a new press, since the last states then
                // hold nothing; the second identical frame makes it a held control, which menu
                // select ignores and jump still counts.
                Step(input, default);
                Step(input, keys, pad);
                Assert.True(input.IsMenuSelect(null, out who));
                Assert.True(input.IsJump(0));
                Step(input, keys, pad);
                Assert.False(input.IsMenuSelect(null, out who));
                Assert.True(input.IsJump(0));
            }
        }

        [Fact]
        public void A_screen_with_a_controlling_player_hears_only_that_player()
        {
            InputState input = new InputState();
            PlayerIndex who;
            // Only array slot 2 presses Start, which is PlayerIndex.Three; with null any player
            // counts and the out value names who pressed, while a named player hears only its own
            // slot.
            Step(input, default, Pad(Buttons.Start), player: 2);

            Assert.True(input.IsMenuSelect(null, out who));
            Assert.Equal(PlayerIndex.Three, who);
            Assert.True(input.IsMenuSelect(PlayerIndex.Three, out who));
            Assert.False(input.IsMenuSelect(PlayerIndex.One, out who));
            Assert.True(input.IsPauseGame(null));
            Assert.False(input.IsPauseGame(PlayerIndex.Two));
        }

        [Fact]
        public void Every_action_has_a_key_and_a_pad_control()
        {
            PlayerIndex who;
            // Some controls are shared between actions, such as Escape for cancel and pause, Up
            // for menu up and arm up, B for cancel and drop, and Y for zoom and skip, so each row
            // is tried on its own fresh InputState.
            var actions = new (string name, Keys key, GamePadState pad, Func<InputState, bool> test)[]
            {
                ("select", Keys.Enter, Pad(Buttons.A), i => i.IsMenuSelect(null, out who)),
                ("cancel", Keys.Escape, Pad(Buttons.B), i => i.IsMenuCancel(null, out who)),
                ("up", Keys.Up, Pad(Buttons.DPadUp), i => i.IsMenuUp(null)),
                ("down", Keys.Down, Pad(Buttons.DPadDown), i => i.IsMenuDown(null)),
                ("left", Keys.Left, Pad(Buttons.DPadLeft), i => i.IsMenuLeft(null)),
                ("right", Keys.Right, Pad(Buttons.DPadRight), i => i.IsMenuRight(null)),
                ("pause", Keys.Escape, Pad(Buttons.Start), i => i.IsPauseGame(null)),
                ("walk left", Keys.A, Pad(-Vector2.UnitX, Vector2.Zero), i => i.IsWalkLeft(PlayerIndex.One)),
                ("walk right", Keys.D, Pad(Vector2.UnitX, Vector2.Zero), i => i.IsWalkRight(PlayerIndex.One)),
                ("face left", Keys.Left, Pad(Vector2.Zero, -Vector2.UnitX), i => i.IsFaceLeft(PlayerIndex.One)),
                ("face right", Keys.Right, Pad(Vector2.Zero, Vector2.UnitX), i => i.IsFaceRight(PlayerIndex.One)),
                ("arm up", Keys.Up, Pad(Buttons.DPadUp), i => i.AimUp(PlayerIndex.One)),
                ("arm down", Keys.Down, Pad(Buttons.DPadDown), i => i.AimDown(PlayerIndex.One)),
                ("jump", Keys.Space, Pad(Vector2.Zero, Vector2.Zero, leftTrigger: 1), i => i.IsJump(0)),
                ("fire", Keys.F, Pad(Vector2.Zero, Vector2.Zero, rightTrigger: 1), i => i.IsFire(PlayerIndex.One)),
                ("reload", Keys.R, Pad(Buttons.RightShoulder), i => i.IsReload(0)),
                ("grab", Keys.E, Pad(Buttons.X), i => i.IsGrab(null)),
                ("drop", Keys.Q, Pad(Buttons.B), i => i.IsDrop(null)),
                ("zoom", Keys.Z, Pad(Buttons.Y), i => i.IsZoom(null)),
                ("skip", Keys.Tab, Pad(Buttons.Y), i => i.IsSkip(PlayerIndex.One)),
            };
            // Step puts all states in slot 0, which is why the player-bound actions ask for
            // PlayerIndex.One or index 0.
            foreach (var a in actions)
            {
                InputState input = new InputState();
                // The key case steps a blank frame before the key so menu actions, which need a
                // fresh press, see one; the pad case uses a new InputState with the pad on its
                // first step.
                Step(input, default);
                Assert.False(a.test(input), a.name + " with nothing pressed");
                Step(input, new KeyboardState(a.key));
                Assert.True(a.test(input), a.name + " by key " + a.key);
                input = new InputState();
                Step(input, default, a.pad);
                Assert.True(a.test(input), a.name + " by pad");
            }
        }
    }
}
