/*
 * Builds a tree of setting pages from XML: each row of a page becomes a SettingItem with its own
 * option table, and rows whose controltype is table or hide load a child SettingPageConfig
 * recursively. Rows are kept in load order and indexed by title, request command string and
 * response command string. During loading the command strings are also mapped to ENUM_COMMAND_DEF
 * through HardwareInterfaceManager's remote device service, so that service must be available
 * before construction.
 */
using System;
using System.Collections.Generic;
using HardwareInterface;
using UnityEngine;

public class SettingPageConfig
{
    /// <summary>
    /// Choices read from one XML file; each main key becomes an OptionItem holding id, name, value
    /// and param, kept in file order.
    /// </summary>
    [Serializable]
    public class OpionTable
    {
        private XmlConfigReader _ItemReader;

        public List<OptionItem> _Items = new List<OptionItem>();

        public OpionTable(string path)
        {
            _ItemReader = new XmlConfigReader(path, false);
            // One OptionItem per main key; duplicate ids, names or values are all kept, so the
            // lookups below return only the first match.
            var mieItems = _ItemReader.GetMainKeys();
            foreach (var mitem in mieItems)
            {
                var option = new OptionItem();
                option._ID = _ItemReader.GetValue<int>(mitem, "id");
                option._Name = _ItemReader.GetValue<string>(mitem, "name");
                option._Value = _ItemReader.GetValue<string>(mitem, "value");
                option._Param = _ItemReader.GetValue<string>(mitem, "param");
                _Items.Add(option);
            }
        }

        /// <summary>
        /// Each GetItemBy method scans _Items in order and returns the first item whose field
        /// equals the argument, or null when none does.
        /// </summary>
        public OptionItem GetItemByID(int id)
        {
            foreach (var item in _Items)
            {
                if (item._ID == id)
                {
                    return item;
                }
            }
            return null;
        }

        public OptionItem GetItemByName(string name)
        {
            foreach (var item in _Items)
            {
                if (item._Name == name)
                {
                    return item;
                }
            }
            return null;
        }

        public OptionItem GetItemByValue(string value)
        {
            foreach (var item in _Items)
            {
                if (item._Value == value)
                {
                    return item;
                }
            }
            return null;
        }

        public OptionItem GetItemByParam(string param)
        {
            foreach (var item in _Items)
            {
                if (item._Param == param)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// GetNameList and GetValueList build new lists in _Items order, so index i in either list
        /// lines up with _Items[i].
        /// </summary>
        public List<string> GetNameList()
        {
            var list = new List<string>();
            foreach (var item in _Items)
            {
                list.Add(item._Name);
            }
            return list;
        }

        public List<string> GetValueList()
        {
            var list = new List<string>();
            foreach (var item in _Items)
            {
                list.Add(item._Value);
            }
            return list;
        }

        [Serializable]
        public class OptionItem
        {
            public int _ID;
            public string _Name;
            public string _Value;
            public string _Param;
        }
    }

    /// <summary>
    /// One row of a page: raw command strings from XML, their ENUM_COMMAND_DEF forms filled in by
    /// the page constructor, and its option table.
    /// </summary>
    [Serializable]
    public class SettingItem
    {
        public int _ID;
        public string _CmdReq;
        public string _CmdRsp;
        public string _Title;
        public string _OptionTableName;
        public string _ControlType;
        public string _Param;

        public ENUM_COMMAND_DEF _EnumCmdReq;
        public ENUM_COMMAND_DEF _EnumCmdRsp;
        public OpionTable _OptionTable;

        public void InitOptionTable(string basepath)
        {
            _OptionTable = new OpionTable(basepath);
        }
    }

    public string _BasePath;
    public string _ConfigPath;
    public string _Title;
    public List<SettingItem> _SettingItems = new List<SettingItem>();
    /// <summary>
    /// These three dictionaries index the same SettingItem objects as _SettingItems; when two rows
    /// share a key, the later row overwrites the earlier.
    /// </summary>
    public Dictionary<string, SettingItem> _SettingTitleItems = new Dictionary<string, SettingItem>();
    public Dictionary<string, SettingItem> _SettingCmdReqItems = new Dictionary<string, SettingItem>();
    public Dictionary<string, SettingItem> _SettingCmdRspItems = new Dictionary<string, SettingItem>();
    /// <summary>
    /// Child pages keyed by the parent row's title; filled only for table and hide rows.
    /// </summary>
    private Dictionary<string, SettingPageConfig> _SubSettingConfig = new Dictionary<string, SettingPageConfig>();
    private XmlConfigReader _SettingsReader;

    /// <summary>
    /// Reads rows from ConnectPath(path, subpath), but option tables resolve against path alone,
    /// not the combined path.
    /// </summary>
    public SettingPageConfig(string path, string subpath, string title = "setting")
    {
        _Title = title;
        _SettingsReader = new XmlConfigReader(XmlConfigReader.ConnectPath(path, subpath), false);
        var mieItems = _SettingsReader.GetMainKeys();
        foreach (var msitem in mieItems)
        {
            var settingitem = new SettingItem();
            settingitem._ID = _SettingsReader.GetValue<int>(msitem, "id");
            settingitem._CmdReq = _SettingsReader.GetValue<string>(msitem, "cmdreq");
            settingitem._CmdRsp = _SettingsReader.GetValue<string>(msitem, "cmdrsp");
            settingitem._Title = _SettingsReader.GetValue<string>(msitem, "title");
            settingitem._OptionTableName = _SettingsReader.GetValue<string>(msitem, "optiontablename");
            settingitem._ControlType = _SettingsReader.GetValue<string>(msitem, "controltype");
            settingitem._Param = _SettingsReader.GetValue<string>(msitem, "param");
            settingitem._EnumCmdReq = HardwareInterfaceManager.Instance.GetRemoteDeviceService().GetCmdByDefCmdString(settingitem._CmdReq);
            settingitem._EnumCmdRsp = HardwareInterfaceManager.Instance.GetRemoteDeviceService().GetCmdByDefCmdString(settingitem._CmdRsp);
            settingitem.InitOptionTable(XmlConfigReader.ConnectPath(path, settingitem._OptionTableName));
            _SettingItems.Add(settingitem);
            // Every row lands in _SettingItems; only the key indexes are gated by IsNullOrEmpty.
            if (!settingitem._Title.IsNullOrEmpty())
            {
                _SettingTitleItems[settingitem._Title] = settingitem;
            }
            if (!settingitem._CmdReq.IsNullOrEmpty())
            {
                _SettingCmdReqItems[settingitem._CmdReq] = settingitem;
            }
            if (!settingitem._CmdRsp.IsNullOrEmpty())
            {
                _SettingCmdRspItems[settingitem._CmdRsp] = settingitem;
            }
            // Any other controltype, null included, gets no child page.
            if (settingitem._ControlType == "table" || settingitem._ControlType == "hide")
            {
                // Example: manufacturer M and table T give Xml/Hardware/Series/M/T, and the child
                // then reads ConnectPath of that and T, titled with this row's title.
                string temp = "Xml/Hardware/Series/" + HardwareInterfaceManager.Instance.GetRemoteDeviceService()._DeviceManifacture + "/" + settingitem._OptionTableName;
                var subsetting = new SettingPageConfig(temp, settingitem._OptionTableName, settingitem._Title);
                // Add throws if two table or hide rows share a title, or if the title is null,
                // aborting this constructor.
                _SubSettingConfig.Add(settingitem._Title, subsetting);
            }
        }
    }

    /// <summary>
    /// Searches only this page; child pages are not consulted, unlike the command lookups.
    /// </summary>
    public SettingItem GetItemByTitle(string title)
    {
        if (_SettingTitleItems.ContainsKey(title))
        {
            return _SettingTitleItems[title];
        }
        return null;
    }

    public SettingItem GetItemByAppCmd(ENUM_APPSETTINGCMD appcmd)
    {
        var cmdstring = appcmd.ToString();
        // Keeps the text after the last dot: with no dot LastIndexOf gives -1, so Substring(0,
        // Length) keeps the whole name; for "A.B" the index is 1 and Substring(2, 1) gives "B".
        cmdstring = cmdstring.Substring(cmdstring.LastIndexOf(".") + 1, cmdstring.Length - cmdstring.LastIndexOf(".") - 1);
        // The result is matched against cmdreq strings, so ENUM_APPSETTINGCMD members must be
        // spelled like those cmdreq values.
        if (_SettingCmdReqItems.ContainsKey(cmdstring))
        {
            return _SettingCmdReqItems[cmdstring];
        }
        // Children are searched through GetItemByCmdReq, which recurses; Dictionary enumeration
        // order is unspecified, so if two children hold the same cmdreq, which one is returned is
        // not fixed.
        foreach (var item in _SubSettingConfig)
        {
            var subitem = item.Value.GetItemByCmdReq(cmdstring);
            if (subitem != null)
            {
                return subitem;
            }
        }
        return null;
    }

    public SettingItem GetItemByCmdReq(ENUM_COMMAND_DEF req)
    {
        return GetItemByCmdReq(req.ToString());
    }

    public SettingItem GetItemByCmdRsp(ENUM_COMMAND_DEF rsp)
    {
        return GetItemByCmdRsp(rsp.ToString());
    }

    /// <summary>
    /// Depth first: this page's index, then each child page recursively; null when no page in the
    /// tree has the key.
    /// </summary>
    public SettingItem GetItemByCmdReq(string req)
    {
        if (_SettingCmdReqItems.ContainsKey(req))
        {
            return _SettingCmdReqItems[req];
        }
        foreach (var item in _SubSettingConfig)
        {
            var subitem = item.Value.GetItemByCmdReq(req);
            if (subitem != null)
            {
                return subitem;
            }
        }
        return null;
    }

    public SettingItem GetItemByCmdRsp(string rsp)
    {
        if (_SettingCmdRspItems.ContainsKey(rsp))
        {
            return _SettingCmdRspItems[rsp];
        }
        foreach (var item in _SubSettingConfig)
        {
            var subitem = item.Value.GetItemByCmdRsp(rsp);
            if (subitem != null)
            {
                return subitem;
            }
        }
        return null;
    }

    /// <summary>
    /// Counts only this page's rows, not those of child pages.
    /// </summary>
    public int GetItemCount()
    {
        return _SettingItems.Count;
    }

    /// <summary>
    /// Returns the internal list itself, so a caller's changes alter this page without updating the
    /// three indexes.
    /// </summary>
    public List<SettingItem> GetItems()
    {
        return _SettingItems;
    }

    /// <summary>
    /// Null when no table or hide row on this page had this title.
    /// </summary>
    public SettingPageConfig GetSubTableSettingPageConfig(string title)
    {
        if (_SubSettingConfig.ContainsKey(title))
        {
            return _SubSettingConfig[title];
        }
        return null;
    }
}
