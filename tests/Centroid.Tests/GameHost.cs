using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

// The game keeps its state in statics (Campaign, Tutorial, CentroidGame) and runs one GraphicsDevice: no two
// tests at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Centroid.Tests
{
    /// <summary>
    /// One CentroidGame for the whole test run, on one thread of its own (the OpenGL context and SDL window belong
    /// to the thread that made them). Run marshals a test's work onto that thread and waits for it.
    /// </summary>
    static class GameHost
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static readonly Lazy<Thread> thread = new Lazy<Thread>(() =>
        {
            Thread t = new Thread(Loop) { IsBackground = true, Name = "CentroidGame" };
            t.Start();
            return t;
        });
        static CentroidGame game;
        static ExceptionDispatchInfo startFailure;

        /// <summary>
        /// The screen stack as the game started it, before any test ran.
        /// </summary>
        internal static GameScreen[] StartScreens;

        /// <summary>
        /// Saves go to a temporary folder, never the user's. The game reads Content/... from the working directory:
        /// dotnet test runs the tests in their output folder, and other runners are put there too.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            string saves = Path.Combine(Path.GetTempPath(), "centroid-tests-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("CENTROID_SAVE_DIR", saves);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(saves, true); } catch { } };
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        }

        /// <summary>
        /// The game's save container: the folder the storage stand-in opens for "Centroid".
        /// </summary>
        public static string Saves
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("CENTROID_SAVE_DIR"), "Centroid"); }
        }

        /// <summary>
        /// A private field of the owner's class or of the class it derives from.
        /// </summary>
        public static T Private<T>(object owner, string field)
        {
            Type type = owner.GetType();
            while (type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance) == null)
                type = type.BaseType;
            return (T)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// The campaign save as the game last wrote it.
        /// </summary>
        public static SaveGameData SavedCampaign()
        {
            using (Stream file = File.OpenRead(Path.Combine(Saves, "CampaignGameSave.sav")))
                return (SaveGameData)new XmlSerializer(typeof(SaveGameData)).Deserialize(file);
        }

        /// <summary>
        /// No save files, and a new storage device manager with the local device chosen (or none, as when nobody
        /// signed in).
        /// </summary>
        public static StorageDevice ClearSaves(this CentroidGame game, bool chosen)
        {
            if (Directory.Exists(Saves))
                Directory.Delete(Saves, true);
            CentroidGame.deviceManager = new StorageDeviceManager(game);
            if (chosen)
                CentroidGame.deviceManager.PromptForDevice();
            return CentroidGame.deviceManager.Device;
        }

        static void Loop()
        {
            try
            {
                game = new CentroidGame();
                game.RunOneFrame(); // the first frame initialises the game: device, components, content
                StartScreens = game.Screens().GetScreens();
            }
            catch (Exception e)
            {
                startFailure = ExceptionDispatchInfo.Capture(e);
            }
            foreach (Action a in work.GetConsumingEnumerable())
                a();
        }

        public static T Run<T>(Func<CentroidGame, T> f)
        {
            _ = thread.Value;
            T result = default;
            ExceptionDispatchInfo failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try
                    {
                        startFailure?.Throw();
                        result = f(game);
                    }
                    catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            failure?.Throw();
            return result;
        }

        public static void Run(Action<CentroidGame> a)
        {
            Run(g => { a(g); return 0; });
        }

        /// <summary>
        /// Runs n real frames (Update and Draw), each one fixed step of 1/60 s.
        /// </summary>
        public static void Frames(this CentroidGame game, int n)
        {
            for (int i = 0; i < n; i++)
            {
                game.ResetElapsedTime();
                game.RunOneFrame();
            }
        }

        public static ScreenManager Screens(this CentroidGame game)
        {
            return game.Components.OfType<ScreenManager>().Single();
        }

        /// <summary>
        /// Empties the screen stack (the game starts with its title screen).
        /// </summary>
        public static ScreenManager ClearScreens(this CentroidGame game)
        {
            ScreenManager screens = game.Screens();
            foreach (GameScreen s in screens.GetScreens())
                screens.RemoveScreen(s);
            return screens;
        }

        /// <summary>
        /// One frame of input, given to the screen that ScreenManager would give it to (the topmost one coming on or
        /// shown). As in InputState.Update, this frame's states become last frame's and every player shares the
        /// keyboard; the pad is player One's.
        /// </summary>
        public static void Input(this ScreenManager screens, KeyboardState keys, GamePadState pad = default)
        {
            InputState input = screens.input;
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                input.LastKeyboardStates[i] = input.CurrentKeyboardStates[i];
                input.LastGamePadStates[i] = input.CurrentGamePadStates[i];
                input.CurrentKeyboardStates[i] = keys;
                input.CurrentGamePadStates[i] = i == 0 ? pad : default;
            }
            screens.GetScreens().Last(s => s.ScreenState == ScreenState.TransitionOn || s.ScreenState == ScreenState.Active)
                .HandleInput(input);
        }
    }
}
