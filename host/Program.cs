// The start: plays the engine's part. It registers the scenes and assets the game loads, loads the first scene and steps frames.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
            Scenes.Register();
            SceneManager.LoadScene(Scenes.First);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 1; i <= frames; i++)
            {
                EngineLoop.Step();
                // Paced at the engine's 60 frames a second, so real work (web requests) keeps up with game time.
                int ahead = (int)(i * 1000 / 60 - clock.ElapsedMilliseconds);
                if (ahead > 0) System.Threading.Thread.Sleep(ahead);
            }
            Console.WriteLine("Stopped after " + frames + " frames (" + Time.time.ToString("0.0") + " s); active scene: " + SceneManager.GetActiveScene().name);
            return 0;
        }
    }
}
