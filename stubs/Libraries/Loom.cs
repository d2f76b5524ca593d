// Stand-in for the "Loom" main-thread dispatcher script: queued actions go to the engine's main-thread queue
// (run on the next frame), delayed ones after the delay in seconds; RunAsync runs on a thread-pool thread.
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public static class Loom
{
    public static void QueueOnMainThread(Action action)
    {
        Engine.Post(action);
    }

    public static void QueueOnMainThread(Action action, float time)
    {
        if (time <= 0f)
            Engine.Post(action);
        else
            Task.Delay(TimeSpan.FromSeconds(time)).ContinueWith(t => Engine.Post(action));
    }

    public static void RunAsync(Action action)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        });
    }
}
