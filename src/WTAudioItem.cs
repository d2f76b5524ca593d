/*
 * One selectable option row in the option popup, whose fields WTPIItemOptionView fills right after
 * instantiating it. Start sets the row's label, icon and tint, and switching the toggle on applies
 * the option. A selection goes first to PISettingDeviceParser.DoAppCmd. Only when that returns
 * false is the value stored under the setting's command and sent to the hardware manager. The
 * toggle listener is added on enable and cleared on disable.
 */
using CoreFramework;
using DG.Tweening;
using HardwareInterface;
using Plugin.XInput;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WTAudioItem : UIView
{
    #region Public Variables

    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;
    public SettingPageConfig.SettingItem mItem;
    public SettingPageConfig.OpionTable.OptionItem mOptionItem;
    public ENUM_COMMAND_DEF mCmd;
    /// <summary>
    /// Index of this option within the setting's option table, and the value applied when it is
    /// chosen; for example, the third option applies 2.
    /// </summary>
    public int mValue;
    public LocalizedText mTitle;
    public Toggle mToggle;


    public Image wtImage;

    public Sprite spriteOn;
    public Sprite spriteOff;

    #endregion

    #region Override Methods

    protected override void Start()
    {
        base.Start();

        if (mOptionItem != null)
        {
            mTitle.SetLocalizationName(mOptionItem._Name);
            // The icon follows the localized label text. The English On/Off labels or their
            // Chinese equivalents pick the matching sprite, and any other label keeps the prefab's
            // sprite.
            if (mTitle.text == "On" || mTitle.text == "打开")
            {
                wtImage.sprite = spriteOn;
            }
            else if (mTitle.text == "Off" || mTitle.text == "关闭")
            {
                wtImage.sprite = spriteOff;
            }
        }

        // Full alpha when selected and half alpha when not; OnToggle repeats this on every change.
        if (mToggle.isOn)
        {
            wtImage.color = new Color(0f, 109f, 163f, 1.0f);
        }
        else if (!mToggle.isOn)
        {
            wtImage.color = new Color(255f, 255f, 255f, 0.5f);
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

        // RemoveAllListeners drops every listener on this toggle, including any attached outside
        // this class.
        if (mToggle)
        {
            mToggle.onValueChanged.RemoveAllListeners();
        }
    }

    #endregion
    #region Public Methods

    //! On item toggle valuechanged..
    public void OnToggle(bool b)
    {
        // Only the option being switched on applies anything; a row switched off by the group only
        // changes its tint below.
        if (b)
        {
            if (PISettingDeviceParser.DoAppCmd(mItem, mValue, mParentDeviceInfoItemBaseView) == false)
            {
                OptionItemSelectEvent(mItem, mValue);
            }
        }

        if (mToggle.isOn)
        {
            wtImage.color = new Color(0f, 109f, 163f, 1.0f);
        }
        else if (!mToggle.isOn)
        {
            wtImage.color = new Color(255f, 255f, 255f, 0.5f);
        }
    }

    private void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {
        ENUM_COMMAND_DEF cmd = item._EnumCmdReq;
        // A setting without a request command stops here, so nothing is stored or sent. The
        // command comes from the setting, not from mCmd.
        if (cmd == ENUM_COMMAND_DEF.ECD_UNKNOWN /* NOT DEFINE ANY CMD */)
        {
            return;
        }

        // 设置当前值到list对象(list对象在DeviceInfo)
        PISettingDeviceParser.SetValueByCmd(cmd, value);

        // 请求硬件，返回解析的字串

        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(cmd, value);
    }

    #endregion
}
