using System;
using System.IO;
using Play;
using UnityEngine;
using zaltanix.idlechoco;
using zaltanix.kernel;
using zaltanix.ui;
using Zenject;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Boots the game the way examples/Play does, in a fresh data folder, and runs its frames.
    /// </summary>
    public sealed class GameBoot
    {
        public readonly DiContainer container;
        public readonly string dataPath;

        public GameBoot(string dataPath = null)
        {
            this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            container = Program.Boot(this.dataPath);
            Frames(1f);
        }

        /// <summary>
        /// A second start on the data of a first one that ran its main tutorial and quit, so the
        /// day's startup popups show.
        /// </summary>
        public static GameBoot Returning()
        {
            GameBoot first = new GameBoot();
            Application.Quit();
            return new GameBoot(first.dataPath);
        }

        public GameController gameController { get { return container.Resolve<GameController>(); } }
        public GameModel model { get { return gameController.model; } }
        public T Resolve<T>() { return container.Resolve<T>(); }
        public T Menu<T>() where T : BasicMenu { return container.Resolve<MenuProvider>().GetMenuNow<T>(typeof(T).Name); }

        public void Frames(float seconds) { Program.RunFrames(seconds); }

        /// <summary>
        /// Closes the popups the start opened over the main menu, so the startup runs to its end.
        /// </summary>
        public GameBoot CloseStartupPopups()
        {
            MenuController menuController = container.Resolve<MenuController>();
            for (int i = 0; i < 10 && !container.Resolve<Kernel>().isCompleted; i++)
            {
                if (menuController.PeekTopPopup() != null) NativeBackButtonController.OnBackButton();
                Frames(0.5f);
            }
            return this;
        }

        /// <summary>
        /// A tap through EasyTouch at the object's collider, as the host's tap.
        /// </summary>
        public void Tap(string path)
        {
            HedgehogTeam.EasyTouch.EasyTouch.RaiseSimpleTap(Program.TapPoint(path));
            Frames(Program.FRAME);
        }

        public void Click(string path, string method, string argument = null) { Program.Click(path, method, argument); }

        /// <summary>
        /// A click whose purchase the app store stand-in pays, then frames for that many seconds.
        /// </summary>
        public void ClickPaid(string path, string method, float seconds)
        {
            StoreStandIn.AppStore.paysPurchases = true;
            try
            {
                Click(path, method);
                Frames(seconds);
            }
            finally
            {
                StoreStandIn.AppStore.paysPurchases = false;
            }
        }
    }
}
