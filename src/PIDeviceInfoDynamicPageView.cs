/*
 * Builds a scrolling settings page at runtime from a SettingPageConfig. It instantiates one prefab
 * per item according to the item's control type and keeps three registries of the created items.
 * Recreate destroys the previous set and rebuilds it, OnEnable re-reads the value of every
 * existing control, and SetControlValue refreshes one control when a device response names its
 * command. Each item goes through CreateSettingItemControl, which populates, registers and
 * initialises it in a fixed order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using HardwareInterface;

///设置界面
public class PIDeviceInfoDynamicPageView : UIView
{

    public GameObject _MultiOptionItemPrefab;
    public GameObject _SimpleItemPrefab;
    public GameObject _StaticItemPrefab;
    public GameObject _ToggleItemPrefab;
    public GameObject _InputItemPrefab;
    public GameObject _TextItemPrefab;
    public GameObject _TextItemListPrefab;
    public GameObject _SubTablePrefab;
    public GameObject _mapDLItemListPrefab;
    public GameObject _PasswordSettingPrefab;
    public LocalizedText _TitleText;

    /// <summary>
    /// Holds every instantiated item, including items with no commands, so that DynamicCreate can
    /// destroy them all and OnEnable can refresh them.
    /// </summary>
    private List<PIDeviceInfoItemBaseView> _SettingItemControlList = new List<PIDeviceInfoItemBaseView>();
    /// <summary>
    /// Maps request commands to controls. ECD_NONE is never stored, and when two items share a
    /// command, the item created later replaces the earlier entry.
    /// </summary>
    public Dictionary<ENUM_COMMAND_DEF, PIDeviceInfoItemBaseView> _SettingItemControlReqDic = new Dictionary<ENUM_COMMAND_DEF, PIDeviceInfoItemBaseView>();
    /// <summary>
    /// The same kind of mapping, keyed by response command, used by SetControlValue and
    /// GetControlViewByCmdRsp.
    /// </summary>
    private Dictionary<ENUM_COMMAND_DEF, PIDeviceInfoItemBaseView> _SettingItemControlRspDic = new Dictionary<ENUM_COMMAND_DEF, PIDeviceInfoItemBaseView>();

    protected override void OnEnable()
    {
        base.OnEnable();
        foreach (var item in _SettingItemControlList)
        {
            // Values are re-read with each item's request command, the same command used at
            // creation, and then the app-side init runs again.
            PISettingDeviceParser.SetControlValueByCmd(item, item._SettingItem._EnumCmdReq);
            PISettingDeviceParser.DoAppCmdInit(item);
        }
    }
    public void SetControlValue(ENUM_COMMAND_DEF cmd)
    {
        // A command with no registered control is ignored without any message.
        if (_SettingItemControlRspDic.ContainsKey(cmd))
        {
            Debug.LogFormat("setcontrollervalue:{0}", cmd);
            PIDeviceInfoItemBaseView view = _SettingItemControlRspDic[cmd];
            PISettingDeviceParser.SetControlValueByCmd(view, cmd);
        }
    }
    public void Recreate(SettingPageConfig pageconfig)
    {
        DynamicCreate(pageconfig);
        // The title is set only when the config gives a non-empty title and a title text is
        // assigned; otherwise the previous title stays.
        if(!pageconfig._Title.IsNullOrEmpty() && _TitleText!=null)
        {
            _TitleText.SetLocalizationName(pageconfig._Title);
        }
    }
    private void DynamicCreate(SettingPageConfig pageconfig)
    {
        //clear
        foreach(var item in _SettingItemControlList)
        {
            // Unity's Destroy takes effect at the end of the frame, so old items stay under the
            // content until then while the new items are added beside them.
            Destroy(item.gameObject);
        }
        _SettingItemControlList.Clear();
        _SettingItemControlReqDic.Clear();
        _SettingItemControlRspDic.Clear();

        //create
        List<SettingPageConfig.SettingItem> config = pageconfig.GetItems();
        foreach (SettingPageConfig.SettingItem item in config)
        {
            // Control types are matched exactly and case-sensitively. "hide" and any unrecognised
            // type create nothing, so such items get no control and no dictionary entry.
            if(item._ControlType == "button")
            {
                CreateButtonItem(item);
            }
            else if (item._ControlType == "toggle")
            {
                CreateToggleItem(item);
            }
            else if (item._ControlType == "option")
            {
                CreateOptionItem(item);
            }
            else if (item._ControlType == "seperator")
            {
                CreateSeperatorItem(item);
            }
            else if (item._ControlType == "input")
            {
                CreateInputItem(item);
            }
            else if (item._ControlType == "text")
            {
                CreateTextItem(item);
            }
            else if (item._ControlType == "table")
            {
                CreateSubTableItem(item);
            }
            else if (item._ControlType == "hide")
            {
                continue;
            }
            else if (item._ControlType == "InputTable")
            {
                // The "InputTable" type uses the text-list prefab. Like table and password items,
                // it receives a sub-page config when its component is a sub-table view.
                CreateInputListItem(item);
            }
            else if (item._ControlType == "mapdownload")
            {
                CreateMapDownloadItem(item);
            }
            else if (item._ControlType == "passwordsetting")
            {
                CreatePasswordSettingItem(item);
            }
        }
    }
    //each item control funcs
    private PIDeviceInfoItemBaseView CreateSettingItemControl(SettingPageConfig.SettingItem item, GameObject go)
    {
        string modetext = this.name;
        GameObject ngo = GameObject.Instantiate(go);
        // Requires a ScrollRect on this GameObject. Passing false keeps the prefab's local
        // position, rotation and scale under the content.
        ngo.transform.SetParent(GetComponent<ScrollRect>().content.transform, false);
        PIDeviceInfoItemBaseView normalOption = ngo.GetComponent<PIDeviceInfoItemBaseView>();
        // The setting item is attached before its value is populated and before it is registered.
        // DoAppCmdInit runs last, after the control is already in the dictionaries.
        normalOption.SetSettingItem(item);
        PISettingDeviceParser.SetControlValueByCmd(normalOption, item._EnumCmdReq);
        _SettingItemControlList.Add(normalOption);
        if(item._EnumCmdReq != ENUM_COMMAND_DEF.ECD_NONE)
        {
            _SettingItemControlReqDic[item._EnumCmdReq] = normalOption;
        }
        if (item._EnumCmdRsp != ENUM_COMMAND_DEF.ECD_NONE)
        {
            _SettingItemControlRspDic[item._EnumCmdRsp] = normalOption;
        }
        PISettingDeviceParser.DoAppCmdInit(normalOption);
        return normalOption;
    }

    private void CreateButtonItem(SettingPageConfig.SettingItem item)
    {
        PIDeviceInfoItemBaseView view = CreateSettingItemControl(item, _SimpleItemPrefab);
    }
    private void CreateToggleItem(SettingPageConfig.SettingItem item)
    {
        PIDeviceInfoItemBaseView view = CreateSettingItemControl(item, _ToggleItemPrefab);
    }
    private void CreateOptionItem(SettingPageConfig.SettingItem item)
    {
        PIDeviceInfoItemBaseView view = CreateSettingItemControl(item, _MultiOptionItemPrefab);
    }
    private void CreateSeperatorItem(SettingPageConfig.SettingItem item)
    {
        PIDeviceInfoItemBaseView view = CreateSettingItemControl(item, _StaticItemPrefab);
    }
    private void CreateInputItem(SettingPageConfig.SettingItem item)
    {
        PIDeviceInfoItemBaseView view = CreateSettingItemControl(item, _InputItemPrefab);
    }
    private void CreateTextItem(SettingPageConfig.SettingItem item)
    {
        PIDeviceInfoItemBaseView view = CreateSettingItemControl(item, _TextItemPrefab);
    }
    private void CreateSubTableItem(SettingPageConfig.SettingItem item)
    {
        PIDeviceInfoItemBaseView view = CreateSettingItemControl(item, _SubTablePrefab);
        // If the prefab's component is not a sub-table view, the cast gives null and the item has
        // no sub-page config. The sub-page is looked up by the item's title.
        PIDeviceInfoItemSubTableView subview = view as PIDeviceInfoItemSubTableView;
        if(subview != null)
        {
            subview.mPageConfig = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetSubTableSettingPageConfig(item._Title);
        }
    }
    private void CreateInputListItem(SettingPageConfig.SettingItem item)
    {
        var view = CreateSettingItemControl(item, _TextItemListPrefab);
        PIDeviceInfoItemSubTableView subview = view as PIDeviceInfoItemSubTableView;
        if (subview != null)
        {
            subview.mPageConfig = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetSubTableSettingPageConfig(item._Title);
        }
    }
    private void CreateMapDownloadItem(SettingPageConfig.SettingItem item)
    {
        PIDeviceInfoItemBaseView view = CreateSettingItemControl(item, _mapDLItemListPrefab);
    }
    private void CreatePasswordSettingItem(SettingPageConfig.SettingItem item)
    {
        var view = CreateSettingItemControl(item, _PasswordSettingPrefab);
        PIDeviceInfoItemSubTableView subview = view as PIDeviceInfoItemSubTableView;
        if (subview != null)
        {
            subview.mPageConfig = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetSubTableSettingPageConfig(item._Title);
        }
    }

    /// <summary>
    /// Returns null when no control is registered for the request command, for example after a
    /// Recreate with a different page.
    /// </summary>
    public PIDeviceInfoItemBaseView GetControlViewByCmdReq(ENUM_COMMAND_DEF reqcmd)
    {
        if(_SettingItemControlReqDic.ContainsKey(reqcmd))
        {
            return _SettingItemControlReqDic[reqcmd];
        }
        return null;
    }
    public PIDeviceInfoItemBaseView GetControlViewByCmdRsp(ENUM_COMMAND_DEF rspcmd)
    {
        if (_SettingItemControlRspDic.ContainsKey(rspcmd))
        {
            return _SettingItemControlRspDic[rspcmd];
        }
        return null;
    }
}
