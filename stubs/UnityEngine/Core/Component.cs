// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (script lifecycle, coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            m_GameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && !m_Destroyed) mb.Sync();
            }
        }
        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_On, m_Started;

        /// <summary>
        /// Only the IEnumerator form exists here, while Unity also takes a method name and offers
        /// StopCoroutine; so one routine cannot be stopped apart from StopAllCoroutines.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopAllCoroutines() => Coroutine.StopAll(this);
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, 0);
        /// <summary>
        /// repeatRate goes on unchecked, while Unity throws for a nonzero repeat rate of 0.00001 or
        /// less.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
        public static void print(object message) => Debug.Log(message);

        // Awake once the object is first active; OnEnable/OnDisable when "active and enabled" changes.
        // Deactivating the object stops its coroutines (disabling the script does not).
        internal void Sync()
        {
            bool active = gameObject.activeInHierarchy;
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                Engine.Call(this, "Awake");
                if (m_Destroyed) return;
                active = gameObject.activeInHierarchy;
            }
            bool want = active && m_Enabled;
            if (want && !m_On) { m_On = true; Engine.Call(this, "OnEnable"); }
            else if (!want && m_On) { m_On = false; Engine.Call(this, "OnDisable"); }
            if (!active) StopAllCoroutines();
        }

        internal void Disable()
        {
            if (!m_On) return;
            m_On = false;
            Engine.Call(this, "OnDisable");
        }

        internal void Teardown()
        {
            Disable();
            if (m_Awoken && !m_Destroyed) Engine.Call(this, "OnDestroy");
            StopAllCoroutines();
            Engine.CancelInvoke(this, null);
            Engine.Unregister(this);
        }
    }
}
