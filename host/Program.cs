// Host example: does the part of the Unity engine and of the scene files that is not here. It
// writes the brand where DeviceServiceSelector reads it, builds the boot scene and, when the app
// loads a main scene, that scene's objects, runs the frame loop until the app quits, and delivers
// each line "<GameObject> <method> [argument]" of its standard input as SendMessage on the main
// thread, as the native plugins and a tap (`<object> OnPointerClick`) would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Program
{
    static readonly Assembly App = Assembly.Load("Assembly-CSharp");

    public static int Main(string[] args)
    {
        string brand = args.Length > 0 ? args[0] : "LORVEVEX";
        // The desktop viewer is a USB build whose main scene holds the viewer.
        if (brand == "RALSADEX")
        {
            brand = "USB";
            Scenes["AppMain_USB"] = Scenes["AppMain_RALSADEX"];
        }
        Directory.CreateDirectory(Application.streamingAssetsPath);
        File.WriteAllBytes(Application.streamingAssetsPath + "/deviceservice.bytes", Encoding.Unicode.GetBytes(brand));
        Engine.SceneLoader = LoadScene;
        // The platform the app believes it runs on (the Wi-Fi name is read only on some).
        if (Enum.TryParse(Environment.GetEnvironmentVariable("APP_PLATFORM"), out RuntimePlatform platform))
        {
            Engine.Platform = platform;
        }
        BuildBootScene();
        new Thread(ReadInput) { IsBackground = true }.Start();
        Engine.Run();
        return 0;
    }

    public static void BuildBootScene()
    {
        foreach (GameObject root in Build(BootScene))
        {
            UnityEngine.Object.DontDestroyOnLoad(root);
            root.SetActive(true);
        }
    }

    public static bool LoadScene(string name)
    {
        if (!Scenes.TryGetValue(name, out string[] entries))
        {
            return false;
        }
        foreach (GameObject root in Build(entries))
        {
            root.SetActive(true);
        }
        Debug.Log("Host: scene " + name + " loaded");
        return true;
    }

    // Builds a scene as its file would: every object of the entries (roots inactive), their
    // components and the values set on them, then the serialized fields left empty; returns the roots.
    static List<GameObject> Build(string[] entries)
    {
        var roots = new List<GameObject>();
        var built = new List<(GameObject go, string[] sets)>();
        foreach (string entry in entries)
        {
            string[] words = entry.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string[] head = words[0].Split(':');
            GameObject go = Path(head[0], roots);
            foreach (string typeName in head.Length > 1 ? head[1].Split(',', StringSplitOptions.RemoveEmptyEntries) : new string[0])
            {
                Add(go, TypeOf(typeName));
            }
            built.Add((go, words.Skip(1).ToArray()));
            if (words.Contains("inactive"))
            {
                go.SetActive(false);
            }
            if (head[0].StartsWith("~"))
            {
                Engine.Prefabs[head[0].Substring(1)] = go;
            }
        }
        var listed = built.SelectMany(b => Components(b.go)).Distinct().ToList();
        foreach (var (go, sets) in built)
        {
            foreach (string[] kv in sets.Where(s => s.Contains('=')).Select(s => s.Split('=', 2)))
            {
                if (kv[0] == "tag")
                {
                    go.tag = kv[1];
                }
                else if (kv[0] == "options")
                {
                    go.GetComponent<UnityEngine.UI.Dropdown>().AddOptions(kv[1].Split(';').ToList());
                }
                else
                {
                    foreach (Component c in Components(go))
                    {
                        Set(c, kv[0], kv[1], go, roots);
                    }
                }
            }
        }
        foreach (var entry in built.GroupBy(b => b.go))
        {
            string[] set = entry.SelectMany(b => b.sets).Select(s => s.Split('=')[0]).ToArray();
            foreach (Component c in Components(entry.Key))
            {
                Fill(c, listed, set, 0);
            }
        }
        return roots;
    }

    // A field or property an entry sets; a UnityEvent gets "@path:Class.Method" as a listener the scene holds.
    static void Set(Component c, string name, string text, GameObject go, List<GameObject> roots)
    {
        FieldInfo f = c.GetType().GetField(name);
        PropertyInfo p = f == null ? c.GetType().GetProperty(name) : null;
        if (f == null && p == null)
        {
            return;
        }
        if ((f != null ? f.GetValue(c) : p.GetValue(c)) is UnityEngine.Events.UnityEvent e)
        {
            int colon = text.LastIndexOf(':');
            string[] method = text.Substring(colon + 1).Split('.');
            object target = Value(TypeOf(method[0]), text.Substring(0, colon), go, roots);
            e.AddPersistentListener(Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), target, method[1]));
        }
        else if (f != null)
        {
            f.SetValue(c, Value(f.FieldType, text, go, roots));
        }
        else
        {
            p.SetValue(c, Value(p.PropertyType, text, go, roots));
        }
    }

    static IEnumerable<Component> Components(GameObject go)
    {
        return go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go);
    }

    // The object at a path ("a/b/c" from a scene root, "~name" a prefab), made with its parents if missing.
    static GameObject Path(string path, List<GameObject> roots)
    {
        bool prefab = path.StartsWith("~");
        string[] names = path.TrimStart('~').Split('/', 2);
        GameObject root = prefab ? Engine.PrefabRoot.Find(names[0])?.gameObject : roots.FirstOrDefault(r => r.name == names[0]);
        if (root == null)
        {
            root = NewObject(names[0], prefab ? Engine.PrefabRoot : null);
            if (!prefab)
            {
                root.SetActive(false);
                roots.Add(root);
            }
        }
        return names.Length > 1 ? Path(root, names[1]) : root;
    }

    static GameObject Path(GameObject parent, string path)
    {
        Transform t = parent.transform;
        foreach (string name in path.Split('/'))
        {
            t = t.Find(name) ?? NewObject(name, t).transform;
        }
        return t.gameObject;
    }

    static Transform FindDeep(Transform t, string name)
    {
        return t.Cast<Transform>().Select(c => c.name == name ? c : FindDeep(c, name)).FirstOrDefault(c => c != null);
    }

    // UI objects (under a RectTransform, and prefabs) get a RectTransform as in the editor.
    static GameObject NewObject(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            if (parent is RectTransform || parent == Engine.PrefabRoot)
            {
                go.AddComponent<RectTransform>();
            }
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    static Type TypeOf(string name)
    {
        return App.GetType(name) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + name)
            ?? typeof(GameObject).Assembly.GetType("UnityEngine.UI." + name) ?? throw new ArgumentException("Host: no class " + name);
    }

    // The component with the ones the scene keeps next to it (Companions).
    static Component Add(GameObject go, Type type)
    {
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            if (Companions.TryGetValue(t.Name, out string[] others))
            {
                foreach (string other in others)
                {
                    Type o = TypeOf(other);
                    if (go.GetComponent(o) == null)
                    {
                        go.AddComponent(o);
                    }
                }
            }
        }
        Component added = go.GetComponent(type) ?? go.AddComponent(type);
        // A scene's renderer holds a material.
        if (go.GetComponent<Renderer>() is Renderer renderer && renderer.sharedMaterial == null)
        {
            renderer.sharedMaterial = new Material(Shader.Find("Standard"));
        }
        if (go.GetComponent<UnityEngine.UI.ScrollRect>() is UnityEngine.UI.ScrollRect scroll && scroll.content == null)
        {
            scroll.content = (RectTransform)Path(go, "Content").transform;
        }
        return added;
    }

    // A value written in a scene entry: "@path" an object (";" between array items), else text.
    static object Value(Type type, string text, GameObject self, List<GameObject> roots)
    {
        if (text == "null")
        {
            return null;
        }
        if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            Array a = Array.CreateInstance(item, text.Split(';').Length);
            foreach (var (s, i) in text.Split(';').Select((s, i) => (s, i)))
            {
                a.SetValue(Value(item, s, self, roots), i);
            }
            return type.IsArray ? a : Activator.CreateInstance(type, a);
        }
        if (text.StartsWith("@"))
        {
            GameObject go = text.StartsWith("@./") ? Path(self, text.Substring(3)) : Path(text.Substring(1), roots);
            return type == typeof(GameObject) ? go : go.GetComponent(type) ?? Add(go, type);
        }
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    // What the scene file would hold in each serialized field left empty: a scene object of that
    // class listed once in the scene, a prefab registered as "<Class>.<field>", the child named
    // like the field, else a fresh child (fresh prefab) with that component; a fresh
    // [Serializable] object or list, a blank Texture2D; an empty array.
    static void Fill(Component target, List<Component> listed, string[] set, int depth)
    {
        for (Type t = target.GetType(); t != null && t.Assembly == App; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                object value = f.GetValue(target);
                // A [HideInInspector] field is saved too, but only as what the editor gives unseen: an empty array.
                if (f.IsInitOnly || f.IsNotSerialized || set.Contains(f.Name) || (f.IsDefined(typeof(HideInInspector)) && !f.FieldType.IsArray)
                    || (value != null && !(value is UnityEngine.Object o && o == null)))
                {
                    continue;
                }
                Type ft = f.FieldType;
                if (ft.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract))
                {
                    if (depth > 3)
                    {
                        continue;
                    }
                    Component[] same = listed.Where(c => ft.IsInstanceOfType(c)).ToArray();
                    if (ft.Assembly == App && same.Length == 1)
                    {
                        f.SetValue(target, same[0]);
                        continue;
                    }
                    GameObject go = Prefab(target.GetType(), f.Name);
                    bool prefab = go != null || f.Name.Contains("Prefab");
                    go = go ?? FindDeep(target.transform, f.Name)?.gameObject ?? NewObject(f.Name, prefab ? Engine.PrefabRoot : target.transform);
                    if (ft == typeof(GameObject))
                    {
                        f.SetValue(target, go);
                        continue;
                    }
                    Component c = go.GetComponent(ft);
                    bool fresh = c == null;
                    c = c ?? Add(go, ft);
                    f.SetValue(target, c);
                    if (fresh && ft.Assembly == App)
                    {
                        Fill(c, listed, new string[0], depth + 1);
                    }
                }
                else if (ft == typeof(Texture2D))
                {
                    f.SetValue(target, new Texture2D(2, 2));
                }
                else if (ft.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    f.SetValue(target, Activator.CreateInstance(ft));
                }
            }
        }
    }

    static GameObject Prefab(Type owner, string field)
    {
        for (Type t = owner; t != null && t.Assembly == App; t = t.BaseType)
        {
            if (Engine.Prefabs.TryGetValue(t.Name + "." + field, out GameObject go))
            {
                return go;
            }
        }
        return null;
    }

    static void ReadInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string typed = line;
            Engine.Post(() => Deliver(typed));
        }
        Engine.Post(Application.Quit);
    }

    // A typed line, on the main thread: "<object>[#N] <method> [argument]" sends the message to the
    // Nth active object of that name in the order the hierarchy shows them (without #N: the first
    // GameObject.Find gives); "<object>[#N] pick <N>" picks option N of its Dropdown, "<object>[#N]
    // slide <value>" drags its Slider to the value, "<object>[#N] type <text>" types the text into
    // its InputField and ends the edit, as a tap and the keyboard do; "key <KeyCode>" presses a key
    // for one frame; "tree" logs the active objects, with the text of a label and the size of a RawImage's texture.
    public static void Deliver(string line)
    {
        string[] parts = line.Trim().Split(' ', 3);
        if (parts[0] == "tree")
        {
            Debug.Log(string.Join("\n", Roots().SelectMany(Tree).Select(t => new string(' ', Depth(t)) + t.name
                + (t.GetComponent<UnityEngine.UI.Text>() is UnityEngine.UI.Text text && text.text != "" ? " \"" + text.text + "\"" : "")
                + (t.GetComponent<UnityEngine.UI.RawImage>()?.texture is Texture tex ? " [texture " + tex.width + "x" + tex.height + "]" : "")
                + (t.GetComponent<UnityEngine.UI.Toggle>() is UnityEngine.UI.Toggle toggle ? (toggle.isOn ? " [on]" : " [off]") : ""))));
            return;
        }
        if (parts.Length < 2)
        {
            return;
        }
        if (parts[0] == "key")
        {
            Engine.PressKey(Enum.Parse<KeyCode>(parts[1], true));
            return;
        }
        GameObject go = Find(parts[0]);
        if (go == null)
        {
            Debug.LogError("Host: no GameObject " + parts[0]);
        }
        else if (parts[1] == "OnPointerClick")
        {
            go.SendMessage(parts[1], new PointerEventData(EventSystem.current));
        }
        else if (parts[1] == "pick")
        {
            go.GetComponent<UnityEngine.UI.Dropdown>().value = int.Parse(parts[2]);
        }
        else if (parts[1] == "slide")
        {
            go.GetComponent<UnityEngine.UI.Slider>().value = float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture);
        }
        else if (parts[1] == "type")
        {
            UnityEngine.UI.InputField field = go.GetComponent<UnityEngine.UI.InputField>();
            field.text = parts.Length > 2 ? parts[2] : "";
            field.onEndEdit.Invoke(field.text);
        }
        else
        {
            go.SendMessage(parts[1], parts.Length > 2 ? parts[2] : null);
        }
    }

    static GameObject Find(string spec)
    {
        string[] nameAndIndex = spec.Split('#');
        if (nameAndIndex.Length == 1)
        {
            return GameObject.Find(spec);
        }
        return Roots().SelectMany(Tree).Where(t => t.name == nameAndIndex[0])
            .Skip(int.Parse(nameAndIndex[1]) - 1).FirstOrDefault()?.gameObject;
    }

    static int Depth(Transform t)
    {
        return t.parent == null ? 0 : 1 + Depth(t.parent);
    }

    // The active objects below t, t first, in the order the hierarchy shows them.
    static IEnumerable<Transform> Tree(Transform t)
    {
        return t.gameObject.activeInHierarchy ? new[] { t }.Concat(t.Cast<Transform>().SelectMany(Tree)) : new Transform[0];
    }

    static IEnumerable<Transform> Roots()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
    }
}
