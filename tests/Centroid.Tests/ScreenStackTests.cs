/*
 * Checks how ScreenManager stacks screens: which screens it draws, which one gets input, and how a
 * screen leaves. Probe is a bare GameScreen that counts the Draw and HandleInput calls it
 * receives, so each test can stack Probes and message boxes on a cleared manager, run some frames
 * and compare the counts and states. Each test starts from ClearScreens, so screens from earlier
 * tests do not count.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Centroid.Tests
{
    public class ScreenStackTests
    {
        /// <summary>
        /// Counts what ScreenManager does to it.
        /// </summary>
        class Probe : GameScreen
        {
            /// <summary>
            /// Counters read by the assertions. They only go up.
            /// </summary>
            public int Draws, Inputs;

            /// <summary>
            /// IsPopup decides whether the manager treats the Probe as a popup or as a full screen
            /// that hides what lies below.
            /// </summary>
            public Probe(bool popup)
            {
                IsPopup = popup;
            }

            /// <summary>
            /// Counts the call and does nothing else, so a Probe never reacts to keys.
            /// </summary>
            public override void HandleInput(InputState input) { Inputs++; }
            public override void Draw(GameTime gameTime) { Draws++; }
        }

        [Fact]
        public void A_popup_leaves_the_screen_below_drawn_and_a_full_screen_hides_it()
        {
            GameHost.Run(game =>
            {
                ScreenManager screens = game.ClearScreens();
                Probe below = new Probe(popup: false);
                screens.AddScreen(below, null);
                screens.AddScreen(new MessageBoxScreen("Quit?"), null);
                // The message box is a popup, so the Probe below stays Active and is drawn on
                // every one of the 3 frames.
                game.Frames(3);
                Assert.Equal(ScreenState.Active, below.ScreenState);
                Assert.Equal(3, below.Draws);

                screens.AddScreen(new Probe(popup: false), null);
                game.Frames(3);
                // A full-screen Probe on top hides the one below it.
                Assert.Equal(ScreenState.Hidden, below.ScreenState);
                // The count is still 3 because a hidden screen is not drawn on these 3 frames.
                Assert.Equal(3, below.Draws);
            });
        }

        [Fact]
        public void Only_the_top_screen_gets_input_until_it_leaves()
        {
            GameHost.Run(game =>
            {
                ScreenManager screens = game.ClearScreens();
                Probe below = new Probe(popup: false), top = new Probe(popup: true);
                screens.AddScreen(below, null);
                screens.AddScreen(top, null);
                game.Frames(3);
                // At least once a frame, since the manager may pass input more than once.
                Assert.True(top.Inputs >= 3);
                Assert.Equal(0, below.Inputs);
                Assert.True(top.IsActive);
                Assert.False(below.IsActive);

                top.ExitScreen();
                game.Frames(2);
                Assert.True(below.Inputs >= 2);
                // After the top screen leaves, the one below becomes active and gets input again.
                Assert.True(below.IsActive);
            });
        }

        [Fact]
        public void ExitScreen_transitions_off_then_removes_the_screen()
        {
            GameHost.Run(game =>
            {
                ScreenManager screens = game.ClearScreens();
                Probe below = new Probe(popup: false);
                screens.AddScreen(below, null);
                MessageBoxScreen box = new MessageBoxScreen("Quit?");
                bool cancelled = false;
                box.Cancelled += (s, e) => cancelled = true;
                screens.AddScreen(box, null);
                game.Frames(20); // its 0.2 s transition on

                // Input is fed straight to the manager, so Cancelled is raised before any frame
                // runs.
                screens.Input(new KeyboardState(Keys.Escape));
                Assert.True(cancelled);
                game.Frames(2);
                Assert.Equal(ScreenState.TransitionOff, box.ScreenState);
                // Two frames into its exit, the box is partway through the transition and still on
                // the stack.
                Assert.InRange(box.TransitionPosition, 0.01f, 0.99f);
                Assert.Contains(box, screens.GetScreens());

                game.Frames(15);
                // Within 15 more frames the transition has finished and the manager has removed
                // the box.
                Assert.DoesNotContain(box, screens.GetScreens());
            });
        }
    }
}
