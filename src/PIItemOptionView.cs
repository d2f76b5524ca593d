/*
 * Builds a single-choice settings panel for one SettingItem. Show clears old rows, sets the
 * localized title, and creates one row per option. Each row uses an input-field, text, slider or
 * toggle prefab, picked from the option's _Param string. Each row gets its option index, request
 * command, item and optional parent view so it can act later without the panel. Current values
 * come from the connected device when it is online and supports the command. Otherwise they come
 * from app-side values held by the parent view or the item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HardwareInterface;
using CoreFramework;

public class PIItemOptionView : UIView
{
    /// <summary>
    /// Awake sets this cached instance. If it is read before any Awake has run, the getter falls
    /// back to FindObjectOfType, which returns null when no such object is found.
    /// </summary>
    static PIItemOptionView inst;
    public static PIItemOptionView Instance
    {
        get
        {
            if (inst == null)
            {
                inst = FindObjectOfType<PIItemOptionView>();
                return inst;
            }
            return inst;
        }
    }

    protected override void Awake()
    {
        // Registers itself and then starts hidden, so the panel appears only when Show activates
        // it.
        inst = this;
        gameObject.SetActive(false);
        base.Awake();
    }

    public Text mTitle;
    public Transform mItemRoot;

    public GameObject mItemPrefab;
    public GameObject mItemInputPrefab;
    public GameObject mItemTextPrefab;
    public GameObject mItemSliderPrefab;
    public ToggleGroup mToggleGroup;
    public Button mCloseBtn;
    public Button mBackBtn;
    /// <summary>
    /// Collects each row view created by Show.
    /// </summary>
    public List<PIItemOptionItemBaseView> ItemPrefabeArr;
    ENUM_COMMAND_DEF EnumType;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Hides the switch bar while the panel is open; OnDisable sends true to show it again.
        CoreFramework.Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
        // OnDisable removes these listeners, so repeated show and hide cycles do not stack click
        // handlers.
        mCloseBtn.onClick.AddListener(this.OnClose);
        mBackBtn.onClick.AddListener(this.OnClose);
        // Pushes OnBack onto AppMain's back stack; OnClose pops it, while OnBack itself only hides
        // the panel.
        AppMain.Instance.PushOnBack(OnBack);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        CoreFramework.Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
        mCloseBtn.onClick.RemoveAllListeners();
        mBackBtn.onClick.RemoveAllListeners();
    }

    public virtual void Show(SettingPageConfig.SettingItem item, PIDeviceInfoItemBaseView parentbaseview = null)
    {
        gameObject.SetActive(true);
        // Removes the previous rows but keeps the child named Top. Unity's Destroy takes effect at
        // the end of the frame, so the old rows stay in the hierarchy until then.
        foreach (Transform child in mItemRoot)
        {
            if (child.name != "Top")
            {
                Destroy(child.gameObject);
            }
        }

        mTitle.text = LocalizationConfig.Instance.GetStringByName(item._Title);
        for (int i = 0; i < item._OptionTable._Items.Count; i++)
        {
            SettingPageConfig.OpionTable.OptionItem opt = item._OptionTable._Items[i];
            // Params are matched in this order: a prefix of inputfield, then the exact string
            // text, then a prefix of slider. Anything else, including null or empty, becomes a
            // toggle row.
            if (!string.IsNullOrEmpty(opt._Param) && opt._Param.StartsWith("inputfield"))
            {
                // For example, "inputfield:16" splits into ["inputfield", "16"], so "16" is handed
                // to the input view as its length. A param with no colon makes str[1] throw.
                string[] str = opt._Param.Split(':');
                string num = str[0];
                string lenth = str[1];
                //创建
                GameObject obj = GameObject.Instantiate(mItemInputPrefab);
                obj.transform.SetParent(mItemRoot, false);
                PIItemOptionInputItemView view = obj.GetComponent<PIItemOptionInputItemView>();
                view.mParentDeviceInfoItemBaseView = parentbaseview;
                view.mValue = i;
                view.mCmd = item._EnumCmdReq;
                view.mOptionItem = opt;
                view.mItem = item;
                string tmpValue = GetStringValue(item, parentbaseview, i);
                view.SetStringValue(tmpValue, lenth);
                ItemPrefabeArr.Add(view);
            }
            else if(opt._Param=="text")
            {
                GameObject obj = GameObject.Instantiate(mItemTextPrefab);
                obj.transform.SetParent(mItemRoot, false);
                PIItemOptionTextItemView view = obj.GetComponent<PIItemOptionTextItemView>();
                view.mParentDeviceInfoItemBaseView = parentbaseview;
                view.mValue = i;
                view.mCmd = item._EnumCmdReq;
                view.mOptionItem = opt;
                view.mItem = item;
                string tmpValue = GetStringValue(item, parentbaseview, i);
                view.SetStringValue(tmpValue);
                ItemPrefabeArr.Add(view);
            }
            else if (!string.IsNullOrEmpty(opt._Param) && opt._Param.StartsWith("slider"))
            {
                // For example, "slider:0:100" gives min 0 and max 100. Convert.ToInt64 throws on a
                // non-numeric part, and fewer than three parts throws on indexing.
                string[] str = opt._Param.Split(':');
                long mix = Convert.ToInt64(str[1]);
                long max = Convert.ToInt64(str[2]);
                //创建
                GameObject obj = GameObject.Instantiate(mItemSliderPrefab);
                obj.transform.SetParent(mItemRoot, false);
                PIItemOptionSliderItemView view = obj.GetComponent<PIItemOptionSliderItemView>();
                view.mParentDeviceInfoItemBaseView = parentbaseview;
                view.mValue = i;
                view.mCmd = item._EnumCmdReq;
                view.mOptionItem = opt;
                view.mItem = item;
                string tmpValue = GetStringValue(item, parentbaseview, i);
                view.SetMinMax(mix, max);
                view.SetStringValue(tmpValue);
                ItemPrefabeArr.Add(view);
            }
            else
            {
                GameObject obj = GameObject.Instantiate(mItemPrefab);
                obj.transform.SetParent(mItemRoot, false);
                PIItemOptionItemView view = obj.GetComponent<PIItemOptionItemView>();
                view.mParentDeviceInfoItemBaseView = parentbaseview;
                // mValue holds the option's position i. The toggle later passes it to
                // PISettingDeviceParser.DoAppCmd as the chosen value.
                view.mValue = i;
                view.mCmd = item._EnumCmdReq;
                // All toggle rows share mToggleGroup, so turning one on turns the others off.
                view.mToggle.group = mToggleGroup;
                view.mOptionItem = opt;
                view.mItem = item;
                // GetCheckedIndex is evaluated again for every toggle row. Only the row whose
                // index equals it starts switched on, so a value outside 0..Count-1 leaves every
                // toggle off.
                if (i == GetCheckedIndex(item, parentbaseview))
                {
                    view.mToggle.isOn = true;
                }
                ItemPrefabeArr.Add(view);
            }
        }
    }


    /// <summary>
    /// Returns the display string for one option index. It reads from the device by command when
    /// online and the connected device supports the command. Otherwise it returns the app-side
    /// value, taken from the parent view if one is given, else from the item.
    /// </summary>
    protected virtual string GetStringValue(SettingPageConfig.SettingItem item, PIDeviceInfoItemBaseView parentbaseview, int index)
    {
        ENUM_COMMAND_DEF cmd = item._EnumCmdReq;
        string value=string.Empty;
        if (HardwareInterfaceManager.Instance.IsOnline())
        {
            if (HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().ContainsCmd(cmd))
            {
                value = PISettingDeviceParser.GetStringValueByCmd(cmd, index);
            }
            else
            {
                if (parentbaseview == null)
                {
                    value = PISettingDeviceParser.GetAppCmdStringValue(item, index);
                }
                else
                {
                    value = PISettingDeviceParser.GetAppCmdStringValue(parentbaseview, index);
                }
            }
        }
        else
        {
            if (parentbaseview == null)
            {
                value = PISettingDeviceParser.GetAppCmdStringValue(item, index);
            }
            else
            {
                value = PISettingDeviceParser.GetAppCmdStringValue(parentbaseview, index);
            }
        }
        return value;
    }

    /// <summary>
    /// Uses the same source selection as GetStringValue, but returns a single index that marks
    /// which toggle row starts switched on.
    /// </summary>
    protected virtual int GetCheckedIndex(SettingPageConfig.SettingItem item, PIDeviceInfoItemBaseView parentbaseview)
    {
        ENUM_COMMAND_DEF cmd = item._EnumCmdReq;
        int index = -1;
        if (HardwareInterfaceManager.Instance.IsOnline())
        {
            if (HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().ContainsCmd(cmd))
            {
                index = PISettingDeviceParser.GetIntValueByCmd(cmd);
            }
            else
            {
                if (parentbaseview == null)
                {
                    index = PISettingDeviceParser.GetAppCmdValue(item);
                }
                else
                {
                    index = PISettingDeviceParser.GetAppCmdValue(parentbaseview);
                }
            }
        }
        else
        {
            if (parentbaseview == null)
            {
                index = PISettingDeviceParser.GetAppCmdValue(item);
            }
            else
            {
                index = PISettingDeviceParser.GetAppCmdValue(parentbaseview);
            }
        }
        return index;
    }

    /// <summary>
    /// Used by both the close and back buttons; it hides the panel and pops the handler pushed in
    /// OnEnable.
    /// </summary>
    void OnClose()
    {
        this.Hide();
        AppMain.Instance.PopOnBack();
    }
    /// <summary>
    /// Invoked through AppMain's back stack; unlike OnClose, it does not call PopOnBack.
    /// </summary>
    void OnBack()
    {
        this.Hide();
    }
}
