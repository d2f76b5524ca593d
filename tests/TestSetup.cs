using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time and start from a clean one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    static readonly string ResourcesRoot = Engine.ResourcesRoot;
    protected readonly string Root = Path.Combine(Path.GetTempPath(), "apptest-" + Guid.NewGuid().ToString("N"));

    // The exceptions the engine logged during the test (a script's exception is logged, not thrown).
    protected readonly System.Collections.Generic.List<string> _Exceptions = new System.Collections.Generic.List<string>();

    protected EngineTest()
    {
        Engine.Reset();
        Engine.LogMessage += OnLog;
        // Process-wide state of the app that outlives a scene: the listeners of objects destroyed by
        // earlier tests (some never remove their own) and the device value store.
        Clear(typeof(CoreFramework.Message), "_Listeners");
        Clear(typeof(HardwareInterface.RawDevice), "_DataStoreDictionary");
        // The engine's resource folder, which a test may point elsewhere and Engine.Reset keeps.
        Engine.ResourcesRoot = ResourcesRoot;
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("APP_DATA_ROOT", Root);
    }

    // Starts the app for a brand as the host does: the brand where DeviceServiceSelector reads it,
    // the boot scene, then frames until the service reports ready. With withScene false the main
    // scene is not built (the brand services need only the boot scene).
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
        // The brand file is read by WWW on a background task, so frames go on until it is in.
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); !ready && clock.Elapsed.TotalSeconds < 10; System.Threading.Thread.Sleep(1))
        {
            Engine.Step();
        }
        CoreFramework.Message.RemoveListener(onReady);
        Assert.True(ready, brand + " service did not report ready");
    }

    static void Clear(Type type, string field)
    {
        ((System.Collections.IDictionary)type.GetField(field, System.Reflection.BindingFlags.NonPublic
            | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
    }

    // The native stand-ins read the process environment through libc, which .NET's
    // Environment.SetEnvironmentVariable does not reach on Linux.
    [System.Runtime.InteropServices.DllImport("libc")]
    protected static extern int setenv(string name, string value, int overwrite);

    protected static void Frames(int n = 1)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Step();
        }
    }

    void OnLog(string level, string text)
    {
        if (level == "Exception")
        {
            _Exceptions.Add(text);
        }
    }

    public virtual void Dispose()
    {
        Engine.LogMessage -= OnLog;
        Engine.Reset();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
