using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

// Config files are XML text assets loaded with Resources.Load<TextAsset>(path), e.g.
// "Xml/Hardware/Series/<Manufacturer>/appinfo". A file has one root element; each child element of the root is
// one entry (a "main key", kept in file order) and its attributes are the entry's values:
//   <settingmain>
//     <item id="1" cmdreq="REQ_SET_MUTE" cmdrsp="RSP_SET_MUTE" title="setting_mute" optiontablename="onoff" controltype="toggle" param="" />
//   </settingmain>
// Attributes per file: setting pages id, cmdreq, cmdrsp, title, optiontablename, controltype, param (path
// <page>/<page>); option tables id, name, value, param (path <page>/<optiontablename>); appinfo and camerafilter
// key, value; localization name, lang0, lang1, ... (text per language number, 0 Chinese, 1 English).
// A missing file has no entries; a missing attribute reads as default(T).
public class XmlConfigReader
{
    private readonly List<XElement> _MainKeys = new List<XElement>();

    public XmlConfigReader(string path, bool fromFile)
    {
        string text;
        if (fromFile)
        {
            text = File.Exists(path) ? File.ReadAllText(path) : null;
        }
        else
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            text = asset != null ? asset.text : null;
        }
        if (!string.IsNullOrEmpty(text))
        {
            _MainKeys.AddRange(XDocument.Parse(text).Root.Elements());
        }
    }

    public static string ConnectPath(string path, string subpath)
    {
        return path + "/" + subpath;
    }

    public List<XElement> GetMainKeys()
    {
        return _MainKeys;
    }

    public T GetValue<T>(XElement mainKey, string name)
    {
        XAttribute attr = mainKey.Attribute(name);
        if (attr == null)
        {
            return default(T);
        }
        return (T)Convert.ChangeType(attr.Value, typeof(T), CultureInfo.InvariantCulture);
    }
}

public class LocalizationConfig : Singleton<LocalizationConfig>
{
    private const string LanguageKey = "Language";
    private XmlConfigReader _Reader;
    private readonly Dictionary<string, XElement> _Items = new Dictionary<string, XElement>();

    public void Init(string path)
    {
        _Reader = new XmlConfigReader(path, false);
        _Items.Clear();
        foreach (XElement item in _Reader.GetMainKeys())
        {
            _Items[_Reader.GetValue<string>(item, "name")] = item;
        }
    }

    // The text of name in the current language, or name itself when there is none.
    public string GetStringByName(string name)
    {
        XElement item;
        if (name == null || !_Items.TryGetValue(name, out item))
        {
            return name;
        }
        int language = GetLanguage();
        // Language numbers above 100 (the last entry of the language option table) follow the system language.
        if (language > 100)
        {
            language = SystemLanguage();
        }
        string text = _Reader.GetValue<string>(item, "lang" + language);
        return string.IsNullOrEmpty(text) ? name : text;
    }

    public int GetLanguage()
    {
        return PlayerPrefs.GetInt(LanguageKey, SystemLanguage());
    }

    public void SetLanguage(int language)
    {
        PlayerPrefs.SetInt(LanguageKey, language);
        PlayerPrefs.Save();
    }

    private static int SystemLanguage()
    {
        return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? 0 : 1;
    }
}

// A config of key/value entries.
public class KeyValueConfig<T> : Singleton<T> where T : class, new()
{
    protected readonly Dictionary<string, string> _Values = new Dictionary<string, string>();

    public void Init(string path)
    {
        XmlConfigReader reader = new XmlConfigReader(path, false);
        _Values.Clear();
        foreach (XElement item in reader.GetMainKeys())
        {
            _Values[reader.GetValue<string>(item, "key")] = reader.GetValue<string>(item, "value");
        }
    }

    // The value of key, or the key itself when the file has none.
    public string GetValueByKey(string key)
    {
        string value;
        return _Values.TryGetValue(key, out value) ? value : key;
    }
}

public class AppInfoConfig : KeyValueConfig<AppInfoConfig> { }

public class CameraFilterConfig : KeyValueConfig<CameraFilterConfig> { }

// Keys "1" to _DicCount name the test files; nothing in the app calls Init for it.
public class TestFilesConfig : KeyValueConfig<TestFilesConfig>
{
    public static int _DicCount
    {
        get { return Instance._Values.Count; }
    }
}

public static class AssetBundlePlatformPathManager
{
    public static string GetStreamingAssetsPathForWWW(string relativePath)
    {
        return "file://" + Application.streamingAssetsPath + relativePath;
    }
}
