// Host example: does the part of the Unity engine and of the scene files that is not here. It
// writes the brand where DeviceServiceSelector reads it, builds the boot scene and, when the app
// loads a main scene, that scene's root views and controllers, runs the frame loop until the app
// quits, and delivers each line "<GameObject> <method> [argument]" of its standard input as
// SendMessage on the main thread, as the native plugins and a tap would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
    static readonly string[] Brands = { "LORVEVEX", "TQ", "RZ", "USB", "YJ", "Jalvator" };

    // Each scene: "<path under the scene root>:<component>,<component>"; a brand's own screens,
    // else the PI ones.
    static readonly string[] PIScene =
    {
        "VRView:VRView,VRViewController", "ViewModeView:ViewModeView", "Toast:PIToastView",
        "Confirm:PIConfirmMessageViewManager",
        "Nav:PIMainNavView,PIMainNavController", "Nav/Capture:PICaptureCenterView,PICaptureCenterController",
        "Nav/Capture/Bar:PICaptureView", "Nav/Connect:PIConnectionView,PIConnectionController",
        "Nav/Files:PIFileSystemView,PIFileSystemController", "Nav/Device:PIDeviceInfoView,PIDeviceInfoController",
        "Player:PIPlayerView,PIPlayerController",
    };

    static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
    {
        { "AppMain_PI", PIScene },
        { "AppMain_LORVEVEX", Replace(PIScene, ("PICaptureCenterController", "LORVEVEXCaptureCenterController"),
            ("PICaptureView", "LORVEVEXCaptureView"), ("PIFileSystemView", "LORVEVEXFileSystemView")) },
        { "AppMain_TQ", PIScene },
        { "AppMain_RZ", Replace(PIScene, ("PICaptureCenterView", "RZCaptureCenterView"), ("PICaptureView", "RZCaptureView"),
            ("PIConnectionView", "RZConnectionView"), ("PIFileSystemView", "RZFileSystemView"),
            ("PIFileSystemController", "RZFileSystemController"), ("PIPlayerView", "RZPlayerView")) },
        { "AppMain_USB", Replace(PIScene, ("PICaptureCenterView", "USBCaptureCenterView"), ("PICaptureView", "USBCaptureView"),
            ("PIConnectionView", "USBConnectionView"), ("PIFileSystemView", "USBFileSystemView"),
            ("PIFileSystemController", "USBFileSystemController")) },
    };

    static readonly Assembly App = Assembly.Load("Assembly-CSharp");

    public static int Main(string[] args)
    {
        string brand = args.Length > 0 ? args[0] : "LORVEVEX";
        Directory.CreateDirectory(Application.streamingAssetsPath);
        File.WriteAllBytes(Application.streamingAssetsPath + "/deviceservice.bytes", Encoding.Unicode.GetBytes(brand));
        Engine.SceneLoader = LoadScene;
        BuildBootScene();
        new Thread(ReadInput) { IsBackground = true }.Start();
        Engine.Run();
        return 0;
    }

    public static void BuildBootScene()
    {
        GameObject root = new GameObject("Boot");
        root.SetActive(false);
        GameObject appMain = Build(root.transform, "AppMain:AppMain");
        Build(appMain.transform, "VRView/Renderers/spherein:");
        GameObject manager = Build(root.transform,
            "HardwareInterfaceManager:HardwareInterface.HardwareInterfaceManager,HardwareInterface.LocalDeviceServiceBase,UIStateCacheServiceBase");
        foreach (string brand in Brands)
        {
            Build(manager.transform, brand + "Service:HardwareInterface." + brand + "." + brand + "Service").SetActive(false);
        }
        appMain.transform.SetParent(null);
        manager.transform.SetParent(null);
        UnityEngine.Object.DontDestroyOnLoad(appMain);
        UnityEngine.Object.DontDestroyOnLoad(manager);
        UnityEngine.Object.Destroy(root);
        appMain.SetActive(true);
        manager.SetActive(true);
    }

    public static bool LoadScene(string name)
    {
        if (!Scenes.TryGetValue(name, out string[] entries))
        {
            return false;
        }
        GameObject root = new GameObject(name);
        root.SetActive(false);
        foreach (string entry in entries)
        {
            Build(root.transform, entry);
        }
        root.SetActive(true);
        Debug.Log("Host: scene " + name + " loaded");
        return true;
    }

    // Creates the object at the path (and any missing parent on the way) with the components named.
    static GameObject Build(Transform root, string entry)
    {
        string[] parts = entry.Split(':');
        Transform parent = root;
        foreach (string name in parts[0].Split('/'))
        {
            Transform child = parent.Find(name);
            parent = child != null ? child : new GameObject(name).transform.Also(t => t.SetParent(parent, false));
        }
        foreach (string typeName in parts[1].Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            Type type = App.GetType(typeName);
            if (type == null)
            {
                Debug.LogWarning("Host: no class " + typeName + " in this build");
                continue;
            }
            Fill(parent.gameObject.GetComponent(type) ?? parent.gameObject.AddComponent(type), 0);
        }
        return parent.gameObject;
    }

    // What the scene file would hold: each empty serialized field of the app's classes gets a
    // fresh child with that component (or a fresh [Serializable] object, or an empty array).
    static void Fill(object target, int depth)
    {
        Transform owner = (target as Component)?.transform;
        for (Type t = target.GetType(); t != null && t.Assembly == App; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                object value = f.GetValue(target);
                if (f.IsInitOnly || f.IsNotSerialized || (value != null && !(value is UnityEngine.Object o && o == null)))
                {
                    continue;
                }
                Type ft = f.FieldType;
                if (ft.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (owner != null && (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)) && depth < 2)
                {
                    GameObject child = new GameObject(f.Name);
                    child.transform.SetParent(f.Name.Contains("Prefab") ? Engine.PrefabRoot : owner, false);
                    if (ft == typeof(GameObject))
                    {
                        f.SetValue(target, child);
                        continue;
                    }
                    Component c = typeof(Transform).IsAssignableFrom(ft) ? child.GetComponent(ft) ?? child.AddComponent(ft) : child.AddComponent(ft);
                    f.SetValue(target, c);
                    if (ft.Assembly == App)
                    {
                        Fill(c, depth + 1);
                    }
                }
                else if (ft.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    f.SetValue(target, Activator.CreateInstance(ft));
                }
            }
        }
    }

    static void ReadInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Trim().Split(' ', 3);
            if (parts.Length < 2)
            {
                continue;
            }
            Engine.Post(() =>
            {
                GameObject go = GameObject.Find(parts[0]);
                if (go == null)
                {
                    Debug.LogError("Host: no GameObject " + parts[0]);
                }
                else if (parts.Length > 2)
                {
                    go.SendMessage(parts[1], parts[2]);
                }
                else
                {
                    go.SendMessage(parts[1]);
                }
            });
        }
        Engine.Post(Application.Quit);
    }

    static string[] Replace(string[] scene, params (string from, string to)[] pairs)
    {
        string[] result = (string[])scene.Clone();
        for (int i = 0; i < result.Length; i++)
        {
            foreach (var (from, to) in pairs)
            {
                result[i] = result[i].Replace(":" + from + ",", ":" + to + ",").Replace("," + from + ",", "," + to + ",");
                if (result[i].EndsWith(":" + from) || result[i].EndsWith("," + from))
                {
                    result[i] = result[i].Substring(0, result[i].Length - from.Length) + to;
                }
            }
        }
        return result;
    }

    static T Also<T>(this T value, Action<T> action)
    {
        action(value);
        return value;
    }
}
