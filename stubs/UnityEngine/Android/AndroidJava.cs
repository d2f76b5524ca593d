// Stand-in for the Unity engine: Android Java bridge. There is no Android or Java VM here: constructors succeed, calls do nothing and return default(T) (null for objects); UnityPlayer.currentActivity is the offline map stand-in (OfflineMapActivity.cs) when $APP_MAP_PLACES is set, else null.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public virtual void Call(string methodName, params object[] args) { }
        public virtual T Call<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => default;
        public virtual T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string m_ClassName;
        public AndroidJavaClass(string className) : base(className) { m_ClassName = className; }
        public override T GetStatic<T>(string fieldName) =>
            m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && OfflineMapActivity.Current is T activity ? activity : default;
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        // The Java side calling the interface: the proxy's public method of that name.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            GetType().GetMethod(methodName).Invoke(this, args);
            return null;
        }
    }
}
