/*
 * One option row for the InputTable control type, set up the same way as the other popup rows.
 * Start sets the label, picks the on/off icon from the label text and tints the image by the
 * toggle state. Switching the toggle on first tries the setting as an app-side command through
 * PISettingDeviceParser.DoAppCmd. If that returns false, the value is stored under the setting's
 * command and requested from the hardware manager.
 */
using CoreFramework;
using DG.Tweening;
using HardwareInterface;
using Plugin.XInput;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WTInputItem : UIView
{
    #region Public Variables

    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;
    public SettingPageConfig.SettingItem mItem;
    public SettingPageConfig.OpionTable.OptionItem mOptionItem;
    public ENUM_COMMAND_DEF mCmd;
    /// <summary>
    /// Zero-based position of this option in the setting's option table, which is the value that
    /// gets applied.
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
            // Only exact On/Off labels in English or Chinese change the sprite; other labels keep
            // the prefab's sprite.
            if (mTitle.text == "On" || mTitle.text == "打开")
            {
                wtImage.sprite = spriteOn;
            }
            else if (mTitle.text == "Off" || mTitle.text == "关闭")
            {
                wtImage.sprite = spriteOff;
            }
        }

        // The tint reflects the initial toggle state, which the popup may have set before Start
        // runs.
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

        if (mToggle)
        {
            // Every listener on the toggle is removed here, so each enable adds OnToggle back
            // exactly once.
            mToggle.onValueChanged.RemoveAllListeners();
        }
    }

    #endregion

    #region Public Methods

    //! On item toggle valuechanged..
    public void OnToggle(bool b)
    {
        // A row being switched off by the toggle group sends nothing and only updates its tint.
        if (b)
        {
            // When DoAppCmd returns true, the hardware request below is skipped.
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
        // Returns early without storing or sending when the setting has no request command.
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
