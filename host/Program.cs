// The start: plays the engine's part. It registers the scenes and assets the game loads, loads the first scene and steps frames.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        static bool pressed;

        /// <summary>The player presses a key once the title screen is open.</summary>
        static void PressAnyKeyOnTheTitleScreen()
        {
            if (pressed) return;
            foreach (var splash in UnityEngine.Object.FindObjectsOfType<WELVEREN.SplashScreen>())
            {
                if (splash.TransitionState != WELVEREN.WELVERENMenu.Transition.Open) continue;
                Console.WriteLine("Pressing Return on the title screen.");
                Input.TapKey(KeyCode.Return);
                pressed = true;
            }
        }

        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 900;
            Scenes.Register();
            SceneManager.LoadScene(Scenes.First);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 1; i <= frames; i++)
            {
                EngineLoop.Step();
                PressAnyKeyOnTheTitleScreen();
                // Paced at the engine's 60 frames a second, so real work (web requests) keeps up with game time.
                int ahead = (int)(i * 1000 / 60 - clock.ElapsedMilliseconds);
                if (ahead > 0) System.Threading.Thread.Sleep(ahead);
            }
            var menu = UnityEngine.Object.FindObjectsOfType<Michsky.UI.Zone.MainPanelManager>();
            if (menu.Length > 0 && menu[0].IsOpen) Console.WriteLine("At the main menu: " + menu[0].CurrentPanel.name);
            Console.WriteLine("Stopped after " + frames + " frames (" + Time.time.ToString("0.0") + " s); active scene: " + SceneManager.GetActiveScene().name);
            return 0;
        }
    }
}
