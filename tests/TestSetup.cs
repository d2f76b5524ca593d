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
