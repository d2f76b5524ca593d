// Stand-in for the Unity engine: UnityEngine.Object (destroyed objects compare equal to null, Instantiate clones a GameObject tree).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextId);
        string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get => this is Component c ? c.m_GameObject?.name : m_Name;
            set { if (this is Component c) { if (c.m_GameObject != null) c.m_GameObject.name = value; } else m_Name = value; }
        }

        public int GetInstanceID() => m_InstanceId;

        static bool IsNull(Object o) => o is null || o.m_Destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override int GetHashCode() => m_InstanceId;
        public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => Clone(original, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Engine.DestroyLater(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (obj != null) DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindAll(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T)).Cast<T>().ToArray();

        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in GameObject.s_All.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go: go.DestroyTree(); break;
                case Transform t: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c:
                    if (c is MonoBehaviour mb) mb.Teardown();
                    c.gameObject.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                default: obj.m_Destroyed = true; break;
            }
        }

        // ---- Instantiate: the clone gets the source's serialized state (engine fields, public fields of
        // scripts, [Serializable] values); references into the cloned tree point at the clones; run-time
        // delegates (event listeners) are not copied, as in Unity.
        static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                // Objects other than GameObjects and components are copied with MemberwiseClone,
                // so their arrays, lists and class fields stay shared with the original, unlike
                // Unity's Instantiate, which copies their serialized data.
                var copy = (Object)original.MemberwiseClone();
                copy.m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextId);
                return copy;
            }
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var dstRoot = Shell(srcRoot, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            dstRoot.transform.m_Parent = null;
            dstRoot.name = srcRoot.name + "(Clone)";
            if (parent != null) dstRoot.transform.SetParent(parent, false);
            dstRoot.Refresh();
            return (Object)map[original];
        }

        static GameObject Shell(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, m_Active = src.m_Active };
            map[src] = dst;
            foreach (var c in src.m_Components)
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = dst;
                dst.m_Components.Add(nc);
                if (nc is Behaviour b) b.m_Enabled = ((Behaviour)c).m_Enabled;
                if (nc is MonoBehaviour mb) Engine.Register(mb);
                map[c] = nc;
            }
            dst.m_Transform = (Transform)map[src.transform];
            foreach (Transform child in src.transform) Shell(child.gameObject, map);
            return dst;
        }

        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        static readonly Type[] s_CoreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject) };

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && Array.IndexOf(s_CoreTypes, t) < 0; t = t.BaseType)
            {
                bool engine = t.Assembly == s_EngineAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
#pragma warning disable SYSLIB0050
                    if (f.IsNotSerialized || !Serializable(f.FieldType)) continue;
#pragma warning restore SYSLIB0050
                    // Private script fields are skipped even when they carry [SerializeField],
                    // unlike Unity, which clones such fields as well.
                    if (!engine && (!f.IsPublic || f.IsInitOnly)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t == typeof(object) || t.IsPointer || t == typeof(IntPtr)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsValueType || t.Assembly == s_EngineAssembly || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null array, list or [Serializable] class field stays null in the clone, while
            // Unity's serializer gives the clone an empty array or list or a new instance.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            // Two fields that share one plain object end up sharing one copy, while Unity's
            // serializer, without [SerializeReference], gives each field its own copy.
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Object) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            var copy = v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(v.GetType(), true) : RuntimeHelpers.GetUninitializedObject(v.GetType());
            map[v] = copy;
            if (v is IList list)
                foreach (var item in list) ((IList)copy).Add(CopyValue(item, map));
            else
                CopyFields(v, copy, map);
            return copy;
        }
    }
}
