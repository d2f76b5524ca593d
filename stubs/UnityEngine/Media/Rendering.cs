// Stand-in for the Unity engine: materials, shaders, renderers, meshes, cameras. Values are held; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new Shader with the given name, whereas Unity returns null when no shader
        /// of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();

        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value;
            m_Keywords.UnionWith(source.m_Keywords);
        }

        T Get<T>(string name, T fallback) => m_Props.TryGetValue(name, out var v) && v is T t ? t : fallback;

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        /// <summary>
        /// True only for properties that have been set on this material, whereas Unity answers from
        /// the properties its shader declares, set or not.
        /// </summary>
        public bool HasProperty(string name) => m_Props.ContainsKey(name) || m_Props.ContainsKey(name + "_ST");
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureScale(string name, Vector2 value) { var st = Get(name + "_ST", new Vector4(1, 1, 0, 0)); m_Props[name + "_ST"] = new Vector4(value.x, value.y, st.z, st.w); }
        public Vector2 GetTextureScale(string name) { var st = Get(name + "_ST", new Vector4(1, 1, 0, 0)); return new Vector2(st.x, st.y); }
        public void SetTextureOffset(string name, Vector2 value) { var st = Get(name + "_ST", new Vector4(1, 1, 0, 0)); m_Props[name + "_ST"] = new Vector4(st.x, st.y, value.x, value.y); }
        public Vector2 GetTextureOffset(string name) { var st = Get(name + "_ST", new Vector4(1, 1, 0, 0)); return new Vector2(st.z, st.w); }
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetInt(string name, int value) => m_Props[name] = (float)value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetColor(string name, Color value) => m_Props[name] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetVector(string name, Vector4 value) => m_Props[name] = value;
        public Vector4 GetVector(string name) => Get(name, new Vector4());
        public void SetMatrix(string name, Matrix4x4 value) => m_Props[name] = value;
        public Matrix4x4 GetMatrix(string name) => Get(name, Matrix4x4.identity);
        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        [NonSerialized] bool m_Instanced;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => m_Shared.Length > 0 ? m_Shared[0] : null; set { m_Shared = new[] { value }; m_Instanced = false; } }
        public Material[] sharedMaterials { get => (Material[])m_Shared.Clone(); set { m_Shared = (Material[])value.Clone(); m_Instanced = false; } }
        // As in Unity, reading material/materials gives this renderer its own copies of the shared materials.
        public Material material { get => Instance().Length > 0 ? m_Shared[0] : null; set => sharedMaterial = value; }
        public Material[] materials { get => (Material[])Instance().Clone(); set => sharedMaterials = value; }

        Material[] Instance()
        {
            if (!m_Instanced)
            {
                m_Shared = Array.ConvertAll(m_Shared, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
                m_Instanced = true;
            }
            return m_Shared;
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        /// <summary>
        /// Returns the held mesh itself, creating an empty one if none is set, whereas Unity's mesh
        /// getter first duplicates a shared mesh so this filter gets its own copy.
        /// </summary>
        public Mesh mesh { get => m_Mesh ??= new Mesh(); set => m_Mesh = value; }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// The arrays are kept as given and returned as they are, so editing a returned array
        /// changes the mesh, whereas Unity's getters return copies.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => vertices.Length;

        public void Clear()
        {
            vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0];
            colors = new Color[0]; triangles = new int[0];
        }

        public void MarkDynamic() { }
        /// <summary>
        /// The flag is ignored, so the mesh stays readable, whereas Unity makes it unreadable when
        /// markNoLongerReadable is true.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }

        public void RecalculateNormals()
        {
            var v = vertices; var t = triangles;
            var n = new Vector3[v.Length];
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                var f = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
                n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();
        public Camera() { s_All.Add(this); }

        // The first enabled, active camera in the scene (Unity also requires the "MainCamera" tag; scenes here are built in code).
        public static Camera main
        {
            get
            {
                s_All.RemoveAll(c => c == null);
                return s_All.Find(c => c.isActiveAndEnabled);
            }
        }

        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public RenderTexture targetTexture { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        public void Render() { }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; orthographic = other.orthographic; orthographicSize = other.orthographicSize;
            targetTexture = other.targetTexture; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor;
            depth = other.depth; rect = other.rect;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }
    }

    public static class GL
    {
        // No graphics device: the native plugin's render event is not run.
        public static void IssuePluginEvent(IntPtr callback, int eventID) { }
    }
}
