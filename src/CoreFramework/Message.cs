/*
 * Holds a static registry of handlers, keyed by message type, for the whole app. AddListener wraps
 * each handler in a closure that casts the message to the handler's type. Send walks from the
 * message's type through its base types and calls each registered closure. Listener flags let a
 * Send in progress skip handlers that an earlier handler removed. The subclasses add static Send
 * helpers that build and fill a message, then send it.
 */
using System;
using System.Collections.Generic;

namespace CoreFramework
{
    public class Message
    {
        private class Listener
        {
            /// <summary>
            /// The handler as passed in, kept so RemoveListener can find it by delegate equality.
            /// </summary>
            public Delegate _Handler;
            public Action<Message> _Call;
            /// <summary>
            /// Set on removal so that a Send already iterating a snapshot does not call this
            /// listener afterwards.
            /// </summary>
            public bool _Removed;
        }

        private static readonly Dictionary<Type, List<Listener>> _Listeners = new Dictionary<Type, List<Listener>>();

        public static void AddListener<T>(Action<T> handler) where T : Message
        {
            List<Listener> list;
            if (!_Listeners.TryGetValue(typeof(T), out list))
            {
                list = new List<Listener>();
                _Listeners[typeof(T)] = list;
            }
            // Adding the same handler twice registers it twice, and it is then called twice per
            // send.
            list.Add(new Listener { _Handler = handler, _Call = msg => handler((T)msg) });
        }

        public static void RemoveListener<T>(Action<T> handler) where T : Message
        {
            List<Listener> list;
            if (!_Listeners.TryGetValue(typeof(T), out list))
            {
                return;
            }
            // Delegate equality compares the target object and the method. A handler must
            // therefore be removed with the same method on the same object, and only the first
            // match is dropped.
            int index = list.FindIndex(l => l._Handler.Equals(handler));
            if (index >= 0)
            {
                list[index]._Removed = true;
                list.RemoveAt(index);
            }
        }

        // Synchronous: the listeners of the message's runtime type are called first, then those of each base type
        // up to Message. A null message goes to the listeners of T and its bases.
        public static void Send<T>(T msg) where T : Message
        {
            // For example, sending N_Broadcast_SetOnline reaches the listeners of
            // N_Broadcast_SetOnline, then Bool_Base_Msg, then Message. The loop stops once
            // BaseType reaches object.
            for (Type type = msg != null ? msg.GetType() : typeof(T); type != typeof(object); type = type.BaseType)
            {
                List<Listener> list;
                if (!_Listeners.TryGetValue(type, out list))
                {
                    continue;
                }
                // Iterates a copy, so handlers may add or remove listeners mid-send. Listeners
                // added now are not called until the next send.
                foreach (Listener listener in list.ToArray())
                {
                    if (!listener._Removed)
                    {
                        listener._Call(msg);
                    }
                }
            }
        }

        /// <summary>
        /// Here T is Message, but dispatch follows the runtime type, so listeners of the subclass
        /// still fire.
        /// </summary>
        public void Send()
        {
            Send(this);
        }
    }

    public class Simple_Msg : Message
    {
        public static void Send<T>() where T : Simple_Msg, new()
        {
            Message.Send(new T());
        }
    }

    public class Bool_Base_Msg : Message
    {
        public bool _b;

        public static void Send<T>(bool b) where T : Bool_Base_Msg, new()
        {
            Message.Send(new T { _b = b });
        }
    }

    public class State_Base_Msg : Message
    {
        public enum ESET_Result
        {
            ESR_Success,
            ESR_Failed
        }

        public enum ENUM_RESULT
        {
            ER_SUCCESS,
            ER_FAILED
        }

        public ENUM_RESULT _Result;

        public static void Send<T>(ESET_Result result) where T : State_Base_Msg, new()
        {
            // ESR_Success maps to ER_SUCCESS, and every other value maps to ER_FAILED.
            Message.Send(new T { _Result = result == ESET_Result.ESR_Success ? ENUM_RESULT.ER_SUCCESS : ENUM_RESULT.ER_FAILED });
        }
    }
}
