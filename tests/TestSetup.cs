using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time and start from a clean one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    protected readonly string Root = Path.Combine(Path.GetTempPath(), "apptest-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Engine.Reset();
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("APP_DATA_ROOT", Root);
    }

    // Starts the app for a brand as the host does: the brand where DeviceServiceSelector reads it,
    // the boot scene, then frames until the service reports ready. With withScene false the main
    // scene is not built (the service jobs need only the boot scene).
    protected static string LoadedScene;

    protected static void Boot(string brand, bool withScene = false)
    {
        Directory.CreateDirectory(Application.streamingAssetsPath);
        File.WriteAllBytes(Application.streamingAssetsPath + "/deviceservice.bytes", System.Text.Encoding.Unicode.GetBytes(brand));
        bool ready = false;
        System.Action<N2C_SERVICE_INIT_COMPLETE> onReady = m => ready = true;
        CoreFramework.Message.AddListener(onReady);
        LoadedScene = null;
        Engine.SceneLoader = name => { LoadedScene = name; return !withScene || Program.LoadScene(name); };
        Program.BuildBootScene();
        for (int i = 0; i < 30 && !ready; i++)
        {
            Engine.Step();
        }
        CoreFramework.Message.RemoveListener(onReady);
        Assert.True(ready, brand + " service did not report ready");
    }

    protected static void Frames(int n = 1)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Step();
        }
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
