/*
 * Setting-row views for a device settings page. The base class binds a
 * SettingPageConfig.SettingItem to a localized title and description, and turns clicks and toggles
 * into device commands through HardwareInterfaceManager, each behind an online check. Two
 * subclasses, a list row and a text input row, enable or disable their control by whether the item
 * has a device command and the device is online. They attach their UI listener in OnEnable and
 * clear it in OnDisable. The item must be assigned before Start for the title to be set, and
 * ClickEvent and ToggleEvent read _EnumCmdReq from it, so both need a non-null item.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using DG.Tweening;
using System;
using HardwareInterface;

[Serializable]
public class PIDeviceInfoItemBaseView : UIView
{

    /// <summary>
    /// Source of the title key, option table and request command; Start, both SetCurrentValue
    /// overloads and every event handler read it. Assigning it through SetSettingItem after Start
    /// does not refresh the title.
    /// </summary>
    public SettingPageConfig.SettingItem _SettingItem;

    public LocalizedText mTitle;
    public LocalizedText mDesc;
    public Image mIcon;
    public Image mIcon2;


    protected override void Start()
    {
        base.Start();

        if (mTitle != null && _SettingItem != null)
        {
            mTitle.SetLocalizationName(_SettingItem._Title);
        }
    }





    public void SetSettingItem(SettingPageConfig.SettingItem item)
    {
        this._SettingItem = item;
    }

    public virtual void SetCurrentValue(int value)
    {
        if (this.mDesc != null && this._SettingItem != null)
        {
            // Options are looked up by the value's decimal text, so value 3 looks up "3". A miss
            // clears the description rather than leaving the previous option's name on screen.
            var optionItem = _SettingItem._OptionTable.GetItemByValue(value.ToString());
            if (optionItem != null)
            {
                this.mDesc.SetLocalizationName(optionItem._Name);
            }
            else
            {
                this.mDesc.text = string.Empty;
            }
        }
    }

    public virtual void SetCurrentValue(string value)
    {
        // The string is applied as a localization key, not as display text.
        if (mDesc)
        {
            mDesc.SetLocalizationName(value);
        }
    }

    /// <summary>
    /// Dispatches on the item's request command: time sync is sent at once, while card format,
    /// factory reset and firmware update each first ask for confirmation. Any other command does
    /// nothing here.
    /// </summary>
    public void ClickEvent()
    {


        // The offline check comes first, so no dialog opens for a disconnected device.
        if (!MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
        {
            PIToastView.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("device_offline"));
            return;
        }


        ENUM_COMMAND_DEF cmd = _SettingItem._EnumCmdReq;



        if (cmd == ENUM_COMMAND_DEF.REQ_SYNC_TIME)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(cmd);
        }
        else if (cmd == ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD)
        {
            // Uses the card-check response already held by the device service. A null response
            // falls through to the format confirmation below.
            RSP_CHECK_TF_CARD_CMD rspcmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_CHECK_TF_CARD_CMD>();

            // When total and remaining are both zero, the card warning is shown with an empty
            // confirm action and no command is sent.
            if (rspcmd != null && rspcmd.GetTotal() == 0 && rspcmd.GetRemain() == 0)
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_card_insert"), () =>
                {
                }, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);


            }
            else
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_device_format_card"), () =>
                {
                    // Online is checked again inside the confirm callback because the device can
                    // drop while the dialog is open. If it is offline by then, the command is
                    // skipped without any message.
                    if (MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
                    {
                        // A second dialog, passing 15 where the first passed -1, is shown just
                        // before the command goes out.
                        MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_device_format_card"), null, null, 15, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

                        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(cmd);
                    }

                }, () =>
                {

                }, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
        }
        else if (cmd == ENUM_COMMAND_DEF.REQ_FACTORY_RESET)
        {
            Debug.Log("showConfirmResetDevDialog()");


            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_device_restore_setting"), () =>
            {
                if (MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
                {
                    MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_device_restore_setting"), null, null, 15, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(cmd);
                }

            }, () =>
            {

            }, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);


        }
        else if (cmd == ENUM_COMMAND_DEF.REQ_FIRMWARE_UPDATE)
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_device_firmware_update"), () =>
            {
                if (MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
                {
                    MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_device_firmware_update"), null, null, 15, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(cmd);
                }

            }, () =>
            {

            }, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

        }







    }

    /// <summary>
    /// Sends the item's command with 1 for on and 0 for off. When offline, it shows a toast and
    /// sends nothing; the toggle's visual state is not changed here.
    /// </summary>
    public virtual void ToggleEvent(bool value)
    {
        if (!MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
        {
            PIToastView.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("connect_not_connected"));
            return;
        }

        ENUM_COMMAND_DEF cmd = _SettingItem._EnumCmdReq;

        var v = value ? 1 : 0;

        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(cmd, v);
    }

    public void ShowOptionItemsEvent()
    {

        // Passes this row as the parent. The list subclass's OnClick opens the same option view
        // with a null parent instead.
        this.ControllerInstance<PIDeviceInfoController>().ViewInstance<PIDeviceInfoView>().ShowItemOption(_SettingItem, this);
    }
}




/// <summary>
/// Row whose button opens the option picker directly, without a parent row.
/// </summary>
public class PIDeviceInfoItemInputListView : PIDeviceInfoItemBaseView
{
    public Button mButton;

    protected override void Start()
    {
        base.Start();

        CheckOnline();
    }


    /// <summary>
    /// Disables the button only for device-backed items while offline, and enables it again
    /// once the device is online.
    /// </summary>
    void CheckOnline()
    {
        if (_SettingItem != null)
        {
            if (_SettingItem._EnumCmdReq != ENUM_COMMAND_DEF.NONE)
            {
                if (!MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
                {
                    mButton.enabled = false;
                }
                else
                {
                    mButton.enabled = true;
                }
            }
            else
            {
                mButton.enabled = true;
            }
        }

    }

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, so this is the row's first online
    /// check. The listener added below is cleared in OnDisable, which keeps one registration per
    /// enable.
    /// </summary>
    protected override void OnEnable()
    {
        CheckOnline();
        base.OnEnable();

        if (_SettingItem._EnumCmdReq != ENUM_COMMAND_DEF.NONE)
        {
            if (!MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
            {
                mButton.enabled = false;
            }
        }
        else
        {
            mButton.enabled = true;
        }

        if (mButton)
        {
            mButton.onClick.AddListener(OnClick);
        }

    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (mButton)
        {
            mButton.onClick.RemoveAllListeners();
        }
    }


    public void OnClick()
    {
        PIItemOptionView.Instance.Show(_SettingItem, null);
    }
}


/// <summary>
/// Text input row; the same online rule enables or disables the InputField instead of a button.
/// </summary>
public class PIDeviceInfoItemInputView : PIDeviceInfoItemBaseView
{
    public InputField mInput;



    protected override void Start()
    {
        base.Start();

        CheckOnline();
    }


    void CheckOnline()
    {
        if (_SettingItem != null)
        {
            if (_SettingItem._EnumCmdReq != ENUM_COMMAND_DEF.NONE)
            {
                if (!MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
                {
                    mInput.enabled = false;
                }
                else
                {
                    mInput.enabled = true;
                }
            }
            else
            {
                mInput.enabled = true;
            }
        }

    }

    protected override void OnEnable()
    {
        CheckOnline();

        base.OnEnable();

        if (_SettingItem._EnumCmdReq != ENUM_COMMAND_DEF.NONE)
        {
            if (!MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
            {
                mInput.enabled = false;
            }
        }
        else
        {
            mInput.enabled = true;
        }
        // onEndEdit is attached on each enable and cleared on disable, so re-enabling never stacks
        // handlers.
        if (mInput)
        {
            mInput.onEndEdit.AddListener(OnEndEdit);
        }

    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (mInput)
        {
            mInput.onEndEdit.RemoveAllListeners();
        }
    }


    public void OnEndEdit(string s)
    {


    }
}
