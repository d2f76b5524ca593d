/*
 * Option picker popup for a single setting, plus the toggle row types for EV and record-audio
 * options. Show reads the current value by command and falls back to an app-side value. It then
 * destroys the old rows except the child named Top. It instantiates one row per option from a
 * prefab chosen by the localized title, preselecting the current index in a shared ToggleGroup.
 * When a row turns on, PISettingDeviceParser.DoAppCmd runs first; if it returns false, the value
 * is cached locally and sent to the device.
 */
using System;
using System.Collections.Generic;
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;

//record audio
public class RZWTAudioItem : CoreFramework.UIView
{
    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;
    public SettingPageConfig.SettingItem mItem;
    public SettingPageConfig.OpionTable.OptionItem mOptionItem;
    public ENUM_COMMAND_DEF mCmd;
    public int mValue;
    public LocalizedText mTitle;
    public Toggle mToggle;
    public Image wtImage;
    public Sprite spriteOn;
    public Sprite spriteOff;

    protected override void Start()
    {
        base.Start();

        // Picks the icon by the localized option name, matched in English and Chinese. Other names
        // keep the prefab's sprite.
        if (mOptionItem != null)
        {
            mTitle.SetLocalizationName(mOptionItem._Name);
            if (mTitle.text == "On" || mTitle.text == "打开")
            {
                wtImage.sprite = spriteOn;
            }
            else if (mTitle.text == "Off" || mTitle.text == "关闭")
            {
                wtImage.sprite = spriteOff;
            }
        }
        // The selected option is drawn at full alpha and the others at half. OnToggle reapplies
        // the same rule.
        if (mToggle.isOn)
        {
            wtImage.color = new Color(255,255,255,1f);
        }
        else if (!mToggle.isOn)
        {
            wtImage.color = new Color(255,255,255,0.5f);
        }
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        if (mToggle)
        {
            // The listener is tied to enable and disable, so inactive rows do not react.
            // RemoveAllListeners also drops any listeners added elsewhere.
            mToggle.onValueChanged.AddListener(OnToggle);
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (mToggle)
        {
            mToggle.onValueChanged.RemoveAllListeners();
        }
    }
    public void OnToggle(Boolean b)
    {
        // Only turning on sends anything. When the ToggleGroup turns the previous option off, that
        // option only redraws.
        if (b)
        {
            if (!PISettingDeviceParser.DoAppCmd(mItem, mValue, mParentDeviceInfoItemBaseView, string.Empty))
            {
                OptionItemSelectEvent(mItem, mValue);
            }
        }
        if (mToggle.isOn)
        {
            wtImage.color = new Color(255,255,255,1f);
        }
        else if (!mToggle.isOn)
        {
            wtImage.color = new Color(255,255,255,0.5f);
        }
    }
    private void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {
        // Items whose command is REQ_NULL change nothing. Otherwise the local cache is updated
        // before the request; choosing the third option sends value 2.
        ENUM_COMMAND_DEF cmd = item._EnumCmdReq;
        if (cmd == ENUM_COMMAND_DEF.REQ_NULL)
            return;
        PISettingDeviceParser.SetValueByCmd(cmd, value);
        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(cmd, value);
    }
}

//EV
public class RZWTEVItem : CoreFramework.UIView
{
    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;
    public SettingPageConfig.SettingItem mItem;
    public SettingPageConfig.OpionTable.OptionItem mOptionItem;
    public ENUM_COMMAND_DEF mCmd;
    public int mValue;
    public LocalizedText mTitle;
    public Toggle mToggle;
    public GameObject ChooseImage;
    public Image evImage;

    protected override void Start()
    {
        base.Start();

        if (mOptionItem != null)
        {
            mTitle.SetLocalizationName(mOptionItem._Name);
        }
        if (mToggle.isOn)
        {
            evImage.color = new Color(255,255,255,1f);
        }
        else if (!mToggle.isOn)
        {
            evImage.color = new Color(255,255,255,0.5f);
        }
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        if (mToggle)
        {
            mToggle.onValueChanged.AddListener(OnToggle);
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (mToggle)
        {
            mToggle.onValueChanged.RemoveAllListeners();
        }
    }
    public void OnToggle(Boolean b)
    {
        if (b)
        {
            if (!PISettingDeviceParser.DoAppCmd(mItem, mValue, mParentDeviceInfoItemBaseView, string.Empty))
            {
                OptionItemSelectEvent(mItem, mValue);
                
            }
        }
        if (mToggle.isOn)
        {
            // ChooseImage marks the selected EV option and is hidden on the others.
            ChooseImage.SetActive(true);
            evImage.color = new Color(255,255,255,1f);
        }
        else if (!mToggle.isOn)
        {
            ChooseImage.SetActive(false);
            evImage.color = new Color(255,255,255,0.5f);
        }
    }
    private void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {
        ENUM_COMMAND_DEF cmd = item._EnumCmdReq;
        if (cmd == ENUM_COMMAND_DEF.REQ_NULL)
            return;
        PISettingDeviceParser.SetValueByCmd(cmd, value);
        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(cmd, value);
    }
}

public class RZWTPIItemOptionView : CoreFramework.UIView
{
    #region member vars
    static RZWTPIItemOptionView inst;
    
    public Text mTitle;
    public Transform mItemRoot;
    public GameObject			WTQualityItemPrefab;
    public GameObject WTEVItemPrefab;
    public GameObject			WTAudioItemPrefab;
    public ToggleGroup mToggleGroup;
    public Button mCloseBtn;
   
    /// <summary>
    /// Returns the instance set in Awake. Before Awake it searches the scene, and FindObjectOfType
    /// finds only active objects, so the result can still be null.
    /// </summary>
    public new static RZWTPIItemOptionView Instance
    {
        get
		{
			if (inst == null) 
			{
				inst = (RZWTPIItemOptionView)GameObject.FindObjectOfType(typeof(RZWTPIItemOptionView));
				return inst;
			}
			return inst;
		}
    }

    public List<WTQualityItem> QualityPrefabeArr;
    public List<WTEVItem>      EVPrefabArr;
    public List<WTAudioItem>   AudioPrefabArr;
    ENUM_COMMAND_DEF EnumType;
    #endregion  

    #region unity callbacks
    protected override void Awake()
    {
        // Registers itself and starts hidden; Show activates it later.
        inst = this;
        gameObject.SetActive(false);
        base.Awake();
    }
 
    protected override void OnEnable()
    {
        base.OnEnable();
        mCloseBtn.onClick.AddListener(OnClose);
        // Each enable pushes a back-button handler that hides the popup.
        MonoSingleton<AppMain>.Instance.PushOnBack(OnBack);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        mCloseBtn.onClick.RemoveAllListeners();
    }
    #endregion
    public void Show(SettingPageConfig .SettingItem item ,PIDeviceInfoItemBaseView parentbaseview)
    {
        
        ENUM_COMMAND_DEF  cmd           = item._EnumCmdReq;
        // A value of -1 means no device value is stored for this command. The app-side value is
        // then read from the parent view when one is given, otherwise from the item.
        int               curvalue      = PISettingDeviceParser.GetIntValueByCmd(cmd);
        if (curvalue == -1)
        {
            if (parentbaseview == null)
            {
                curvalue = PISettingDeviceParser.GetAppCmdValue(item);
            }
            else
            {
                curvalue = PISettingDeviceParser.GetAppCmdValue(parentbaseview);
            }

        }

        gameObject.SetActive(true);

        // clear
        foreach( Transform t in mItemRoot)
        {
            if (t.name != "Top") {
                Destroy(t.gameObject);
            }
        }
        mTitle.text = Singleton<LocalizationConfig>.Instance.GetStringByName(item._Title);
        for (int i = 0; i < item._OptionTable._Items.Count; ++i)
        {
            // The prefab is chosen by comparing the localized title in English or Chinese. A title
            // matching none of the checks creates no rows.
            if (mTitle.text == "视频分辨率" || mTitle.text == "图片分辨率" ||mTitle.text =="Video Resolution" ||mTitle.text =="Photo Resolution")
            {
                // video quality, as quality
                GameObject GO = GameObject.Instantiate(WTQualityItemPrefab);
                GO.transform.SetParent( mItemRoot, false);
                WTQualityItem QualityItem = GO.GetComponent<WTQualityItem>();
                QualityItem.mParentDeviceInfoItemBaseView = parentbaseview;
                // mValue is the option index and is what gets sent; the third option sends 2. It
                // is also compared with curvalue to preselect a row.
                QualityItem.mValue = i;
                QualityItem.mCmd = item._EnumCmdReq;
                SettingPageConfig .OpionTable.OptionItem optionitem = item._OptionTable._Items[i];
                // All rows share one group, so only one option stays on at a time.
                QualityItem.mToggle.group = mToggleGroup;
                QualityItem.mOptionItem = optionitem;
                QualityItem.mItem = item;
                if (i == curvalue)
                {
                    QualityItem.mToggle.isOn = true;
                }
                QualityPrefabeArr.Add(QualityItem);
            }
            if (mTitle.text == "EV"  || mTitle.text =="曝光")
            {
                // ev items
                GameObject GO = GameObject.Instantiate(WTEVItemPrefab);
                GO.transform.SetParent( mItemRoot, false);
                WTEVItem EVItem = GO.GetComponent<WTEVItem>();
                EVItem.mParentDeviceInfoItemBaseView = parentbaseview;
                EVItem.mValue = i;
                EVItem.mCmd = item._EnumCmdReq;
                SettingPageConfig .OpionTable.OptionItem optionitem = item._OptionTable._Items[i];
                EVItem.mToggle.group = mToggleGroup;
                EVItem.mOptionItem = optionitem;
                EVItem.mItem = item;
                if (i == curvalue)
                {
                    EVItem.mToggle.isOn = true;
                }
                EVPrefabArr.Add(EVItem);
            }
            if (mTitle.text == "Record Audio"  || mTitle.text =="录音")
            {
                GameObject GO = GameObject.Instantiate(WTAudioItemPrefab);
                GO.transform.SetParent( mItemRoot, false);
                WTAudioItem AudioItem = GO.GetComponent<WTAudioItem>();
                AudioItem.mParentDeviceInfoItemBaseView = parentbaseview;
                AudioItem.mValue = i;
                AudioItem.mCmd = item._EnumCmdReq;
                SettingPageConfig .OpionTable.OptionItem optionitem = item._OptionTable._Items[i];
                AudioItem.mToggle.group = mToggleGroup;
                AudioItem.mOptionItem = optionitem;
                AudioItem.mItem = item;
                if (i == curvalue)
                {
                    AudioItem.mToggle.isOn = true;
                }
                AudioPrefabArr.Add(AudioItem);
            }
        }
    }
    void OnClose()
    {
        // Closing also pops the back handler pushed in OnEnable; OnBack only hides.
        Hide();
        MonoSingleton<AppMain>.Instance.PopOnBack();
    }
    void OnBack()
    {
        Hide();
    }
}
