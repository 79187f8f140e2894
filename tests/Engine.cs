// What the tests share: a clean engine with the host's scenes, in a data folder of its own, stepped until a condition holds.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Engine
{
    /// <summary>Resets the engine and its random numbers, points the data path at a new temporary folder and registers the host's scenes.</summary>
    public static string Fresh()
    {
        string data = Path.Combine(Path.GetTempPath(), "welveren-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        EngineLoop.Reset();
        UnityEngine.Random.InitState(1);
        Host.Scenes.Register();
        return data;
    }

    /// <summary>Loads a host scene and steps one frame so it is built and awake.</summary>
    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineLoop.Step();
    }

    /// <summary>Starts the program as the host does: the logo scene, until the house scene is active and the title screen open.</summary>
    public static void Boot()
    {
        Load(Host.Scenes.First);
        Assert.True(StepUntil(() => UnityEngine.Object.FindObjectsOfType<WELVEREN.SplashScreen>() is var s && s.Length > 0 && s[0].TransitionState == WELVEREN.WELVERENMenu.Transition.Open, 900));
    }

    /// <summary>A root object of a loaded scene by name, active or not.</summary>
    public static GameObject Root(string name, string scene = null)
    {
        Scene s = scene == null ? SceneManager.GetActiveScene() : SceneManager.GetSceneByName(scene);
        return Array.Find(s.GetRootGameObjects(), go => go.name == name);
    }

    /// <summary>Steps frames until the condition holds; real work (a web request) gets wall-clock time too.</summary>
    public static bool StepUntil(Func<bool> done, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (done()) return true;
            EngineLoop.Step();
            System.Threading.Thread.Sleep(1);
        }
        return done();
    }
}
