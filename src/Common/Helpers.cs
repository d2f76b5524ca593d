using System;
using UnityEngine;

public static class ATrace
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}

// Frame-driven timer: Advance adds elapsed seconds; each time ElapsedTime reaches the timeout it
// rolls over and TimeOutCount goes up by one.
public class CrudeElapsedTimer
{
    private readonly float _TimeOut;

    public float ElapsedTime { get; private set; }
    public int TimeOutCount { get; private set; }

    public CrudeElapsedTimer(float timeOut)
    {
        _TimeOut = timeOut;
    }

    public void Advance(float deltaTime)
    {
        ElapsedTime += deltaTime;
        while (_TimeOut > 0 && ElapsedTime >= _TimeOut)
        {
            ElapsedTime -= _TimeOut;
            TimeOutCount++;
        }
    }

    public void Reset()
    {
        ElapsedTime = 0;
        TimeOutCount = 0;
    }
}

// Slice timer of the USB capture. Nothing advances it, so it does not count by itself: tickEvent is
// raised when OnTickEvent is called (on the encoder's slice result and on stop).
public class Timer
{
    public readonly float Interval;

    public event Action<object[]> tickEvent;

    public Timer(float interval)
    {
        Interval = interval;
    }

    public void OnTickEvent()
    {
        if (tickEvent != null)
        {
            tickEvent(new object[0]);
        }
    }
}
