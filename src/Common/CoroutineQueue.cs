/*
 * Serialises request-and-reply exchanges on one MonoBehaviour. Enqueue only appends while a Run
 * coroutine is active, and it starts Run when none is. Run then drains the queue. The shared state
 * is two flags: _Running stops a second Run from starting, and _Hold is what ClearHoldState
 * releases. Each command needs one ClearHoldState after it starts, or the queue waits on it for
 * good.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    // Runs queued commands one at a time on the owner's coroutines: pre, payload, afterPayload, then
    // waits until ClearHoldState (the reply arrived) before post and the next command.
    public class CoroutineQueue
    {
        private class Item
        {
            public string Name;
            public Action Payload, Pre, AfterPayload, Post;
        }

        private readonly MonoBehaviour _Owner;
        private readonly Queue<Item> _Items = new Queue<Item>();
        private bool _Running;
        private bool _Hold;

        public CoroutineQueue(MonoBehaviour owner)
        {
            _Owner = owner;
        }

        public void Enqueue(string name, Action payload, Action pre, Action afterPayload, Action post)
        {
            _Items.Enqueue(new Item { Name = name, Payload = payload, Pre = pre, AfterPayload = afterPayload, Post = post });
            if (!_Running)
            {
                _Running = true;
                // StartCoroutine runs Run straight away, up to its first yield. So the first
                // command's pre, payload and afterPayload all execute inside this Enqueue call.
                _Owner.StartCoroutine(Run());
            }
        }

        public void ClearHoldState()
        {
            _Hold = false;
        }

        private IEnumerator Run()
        {
            while (_Items.Count > 0)
            {
                Item item = _Items.Dequeue();
                Debug.Log("CoroutineQueue run: " + item.Name);
                // Set before pre, so a ClearHoldState made during pre, payload or afterPayload (a
                // reply that arrives at once) skips the wait. A ClearHoldState made before this
                // line is overwritten.
                _Hold = true;
                Invoke(item.Pre);
                Invoke(item.Payload);
                Invoke(item.AfterPayload);
                while (_Hold)
                {
                    yield return null;
                }
                Invoke(item.Post);
            }
            _Running = false;
        }

        private static void Invoke(Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
