using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// Timers keyed by a type, fired from Update once their seconds of Time.time have passed; CancelTimer drops every
// pending timer of its key (so a request sent again before its reply still times out from the first send).
public class TimerManager : MonoSingleton<TimerManager>
{
    private class TimerItem
    {
        public float _EndTime;
        public Action<object[]> _OnTimeout;
        public object[] _Args;
    }

    // Invoked every frame.
    public UnityEvent _TimerUpdateEvent = new UnityEvent();
    private readonly List<KeyValuePair<Type, TimerItem>> _Timers = new List<KeyValuePair<Type, TimerItem>>();

    public void AddTimer<T>(float seconds, Action<object[]> onTimeout, params object[] args)
    {
        _Timers.Add(new KeyValuePair<Type, TimerItem>(typeof(T), new TimerItem { _EndTime = Time.time + seconds, _OnTimeout = onTimeout, _Args = args }));
    }

    public void CancelTimer<T>()
    {
        _Timers.RemoveAll(pair => pair.Key == typeof(T));
    }

    void Update()
    {
        _TimerUpdateEvent.Invoke();
        foreach (KeyValuePair<Type, TimerItem> pair in _Timers.ToArray())
        {
            if (Time.time >= pair.Value._EndTime && _Timers.Remove(pair))
            {
                pair.Value._OnTimeout(pair.Value._Args);
            }
        }
    }

    public TimeSpan StartTimeFlag()
    {
        return TimeSpan.FromTicks(DateTime.Now.Ticks);
    }

    public void LogElapsedTimeFlag(TimeSpan start, string tag)
    {
        Debug.Log(tag + " elapsed " + (StartTimeFlag() - start).TotalMilliseconds + " ms");
    }
}
