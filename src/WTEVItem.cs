/*
 * A text-and-image option row built on PIItemOptionItemBaseView. It links its PIOptionItemToggle
 * back to itself on enable, and every change of that toggle redraws the row through UpdateView.
 * When selected, the row shows ChooseImage and full alpha on evImage; when unselected, it hides
 * ChooseImage and halves the alpha. OptionItemSelectEvent stores the chosen value under the
 * setting's command and then requests it from the hardware manager.
 */
using HardwareInterface;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class WTEVItem : PIItemOptionItemBaseView
{
    #region Public Variables

    /// <summary>
    /// toggle for control option to select..
    /// </summary>
    public PIOptionItemToggle mToggle;

    public GameObject ChooseImage;

    public Image evImage;
    #endregion

    #region Override Methods

    protected override void Start()
    {
        base.Start();

        if (mOptionItem != null)
        {
            mTitle.SetLocalizationName(mOptionItem._Name);
        }

        if (mToggle.isOn)
        {
            evImage.color = new Color(255f, 255f, 255f, 1.0f);
        }
        else if (!mToggle.isOn)
        {
            evImage.color = new Color(255f, 255f, 255f, 0.5f);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (mToggle)
        {
            // Gives the toggle a reference back to this row, and it is reassigned on every enable.
            mToggle._ParentItem = this;

            mToggle.onValueChanged.AddListener(OnToggle);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (mToggle)
        {
            // Clears every listener on the toggle, not only OnToggle.
            mToggle.onValueChanged.RemoveAllListeners();
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// The passed value is ignored; UpdateView reads mToggle.isOn itself.
    /// </summary>
    private void OnToggle(bool b)
    {
        UpdateView();
    }

    public override void UpdateView()
    {
        if(mToggle.isOn)
        {
            ChooseImage.SetActive(true);
            evImage.color = new Color(255f, 255f, 255f, 1.0f);
        }
        else if (!mToggle.isOn)
        {
            ChooseImage.SetActive(false);
            evImage.color = new Color(255f, 255f, 255f, 0.5f);
           
        }
    }

    //! Callback from PIItemOptionBaseView ->OnToogle..
    public override void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {
        ENUM_COMMAND_DEF cmd = item._EnumCmdReq;
        // A setting whose command is ECD_UNKNOWN stores and sends nothing. The command is read
        // from the setting rather than from mCmd.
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
