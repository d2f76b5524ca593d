// Stand-in for the Unity engine: coroutines and yield instructions, run by Engine.Step on the main thread.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Unlike Unity's, this class does not implement IEnumerator, so it cannot be stepped as one;
    /// Ready reads keepWaiting directly instead.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>
    /// Unity's AsyncOperation also has allowSceneActivation, priority and a completed event; here
    /// there are only isDone and progress, which, with no progress source given, is 0 until done
    /// and then 1.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        readonly Func<bool> m_IsDone;
        readonly Func<float> m_Progress;
        internal AsyncOperation(Func<bool> isDone, Func<float> progress = null) { m_IsDone = isDone; m_Progress = progress; }
        public bool isDone => m_IsDone();
        public float progress => m_Progress != null ? m_Progress() : isDone ? 1 : 0;
    }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        static bool s_EndOfFramePhase;

        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object wait;
        int waitFrame;
        bool waitedInEndPhase;
        float waitUntil;

        Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            s_Running.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_Running) if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        internal static void Clear() => s_Running.Clear();

        // Runs the routine up to its next yield that has to wait.
        void Advance()
        {
            while (true)
            {
                try
                {
                    if (!routine.MoveNext()) { Finish(); return; }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                object y = routine.Current;
                if (y is IEnumerator nested) y = Start(owner, nested);
                if (y is Coroutine c && c.done) continue;
                wait = y;
                waitFrame = Time.frameCount;
                waitedInEndPhase = s_EndOfFramePhase;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
        }

        // A coroutine waiting on this one resumes at once, in the same frame.
        void Finish()
        {
            done = true;
            foreach (var c in s_Running.ToArray())
                if (!c.done && ReferenceEquals(c.wait, this) && c.owner != null && c.owner.gameObject.activeInHierarchy) c.Advance();
        }

        bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame && (waitFrame < Time.frameCount || !waitedInEndPhase);
            if (endOfFrame) return false;
            switch (wait)
            {
                case Coroutine c: return c.done;
                case WaitForSeconds _: return waitFrame < Time.frameCount && Time.time >= waitUntil;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation a: return a.isDone;
                default: return waitFrame < Time.frameCount;
            }
        }

        internal static void Tick(bool endOfFrame)
        {
            s_EndOfFramePhase = endOfFrame;
            foreach (var c in s_Running.ToArray())
            {
                if (c.done) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.Ready(endOfFrame)) c.Advance();
            }
            s_Running.RemoveAll(c => c.done);
            s_EndOfFramePhase = false;
        }
    }
}
