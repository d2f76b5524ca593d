using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// Timers keyed by a type: one pending timer per key, fired from Update once its seconds of Time.time have passed.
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
    private readonly Dictionary<Type, TimerItem> _Timers = new Dictionary<Type, TimerItem>();

    // Replaces any pending timer of the same key.
    public void AddTimer<T>(float seconds, Action<object[]> onTimeout, params object[] args)
    {
        _Timers[typeof(T)] = new TimerItem { _EndTime = Time.time + seconds, _OnTimeout = onTimeout, _Args = args };
    }

    public void CancelTimer<T>()
    {
        _Timers.Remove(typeof(T));
    }

    void Update()
    {
        _TimerUpdateEvent.Invoke();
        foreach (KeyValuePair<Type, TimerItem> pair in new List<KeyValuePair<Type, TimerItem>>(_Timers))
        {
            TimerItem current;
            if (Time.time >= pair.Value._EndTime && _Timers.TryGetValue(pair.Key, out current) && current == pair.Value)
            {
                _Timers.Remove(pair.Key);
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
