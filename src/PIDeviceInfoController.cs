/*
 * Keeps the device settings page in step with the device by listening for settings responses while
 * enabled and refreshing the matching controls. Most response handlers follow one path: the
 * message's name selects an item in the main setting page config, that item's response command
 * goes through OnSetControlValue to the settings view, and a success toast is shown. On enable the
 * controller also refreshes every configured item at once and clears the app's back stack. Generic
 * set results and factory reset only show toasts. TF card formatting also closes the waiting-lock
 * dialog, after a two-second delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CoreFramework;
using HardwareInterface;

public class PIDeviceInfoController : Controller
{
    
    string name = null;

    public List<string> subitemarr = new List<string>();

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Each listener added here is removed with the same handler in OnDisable, so a new
        // response type must be added in both places.
        Message.AddListener<State_Base_Msg>(OnSetResult);
        Message.AddListener<RSP_CHECK_TF_CARD_CMD>(OnCheckTFCardRsp);
        Message.AddListener<RSP_GET_CONFIG_CMD>(OnGetConfig);
        Message.AddListener<RSP_SET_RECORDER_QUALITY_CMD>(OnRspSetRecorderQuality);
        Message.AddListener<RSP_SET_PHOTO_QUALITY_CMD>(OnRspSetPhotoQuality);
        Message.AddListener<RSP_FIRMWARE_VERSION_CMD>(OnRspHardware);
        Message.AddListener<RSP_SET_MUTE_CMD>(OnRspRecordAudio);
        Message.AddListener<RSP_SET_KEYTONE_CMD>(OnRspSoundSwitch);
        Message.AddListener<RSP_SET_EXPOSURE_CMD>(OnRspExposure);
        Message.AddListener<RSP_SET_WHITE_BALANCE_CMD>(OnRspWhiteBalance);
        Message.AddListener<RSP_FACTORY_RESET_CMD>(OnRspFactoryReset);
        Message.AddListener<RSP_FORMAT_TF_CARD_CMD>(OnRspFormatTfCard);

        // The message argument is never read, so passing null simply forces every configured
        // control to refresh from the current config when the page opens.
        OnGetConfig(null);
        MonoSingleton<AppMain>.Instance.ClearOnBackStack();
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        Message.RemoveListener<State_Base_Msg>(OnSetResult);
        Message.RemoveListener<RSP_CHECK_TF_CARD_CMD>(OnCheckTFCardRsp);
        Message.RemoveListener<RSP_GET_CONFIG_CMD>(OnGetConfig);
        Message.RemoveListener<RSP_SET_RECORDER_QUALITY_CMD>(OnRspSetRecorderQuality);
        Message.RemoveListener<RSP_SET_PHOTO_QUALITY_CMD>(OnRspSetPhotoQuality);
        Message.RemoveListener<RSP_FIRMWARE_VERSION_CMD>(OnRspHardware);
        Message.RemoveListener<RSP_SET_MUTE_CMD>(OnRspRecordAudio);
        Message.RemoveListener<RSP_SET_KEYTONE_CMD>(OnRspSoundSwitch);
        Message.RemoveListener<RSP_SET_EXPOSURE_CMD>(OnRspExposure);
        Message.RemoveListener<RSP_SET_WHITE_BALANCE_CMD>(OnRspWhiteBalance);
        Message.RemoveListener<RSP_FACTORY_RESET_CMD>(OnRspFactoryReset);
        Message.RemoveListener<RSP_FORMAT_TF_CARD_CMD>(OnRspFormatTfCard);
    }
    /// <summary>
    /// Handles the generic result message: ER_SUCCESS shows the "set_success" text and any other
    /// result shows "set_fail". These keys differ from the "setting_set_success" key that the
    /// specific handlers use.
    /// </summary>
    private void OnSetResult(State_Base_Msg msg)
    {
        if(msg._Result == State_Base_Msg.ENUM_RESULT.ER_SUCCESS)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("set_success"));
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("set_fail"));
        }
    }
    /// <summary>
    /// The single point where every handler passes a response command to the settings view's
    /// SetControlValue.
    /// </summary>
    private void OnSetControlValue(ENUM_COMMAND_DEF ecmd)
    {
        this.ViewInstance<PIDeviceInfoView>().SetControlValue(ecmd);
    }
    private void OnGetConfig(RSP_GET_CONFIG_CMD msg)
    {
        // Walks every item of the main setting page in config order and sends each item's response
        // command, including items whose response command is ECD_NONE.
        var itemlist = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItems();
        foreach(var item in itemlist)
        {
            ENUM_COMMAND_DEF rspcmd = item._EnumCmdRsp;
            OnSetControlValue(rspcmd);
        }
    }
    private void OnCheckTFCardRsp(RSP_CHECK_TF_CARD_CMD msg)
    {
        // The message's name is the key used to find its config item. The item's own response
        // command, not the message type, decides which control is refreshed.
        string cmdrsp = msg.GetName();
        var item = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(cmdrsp);
        ENUM_COMMAND_DEF rspcmd = item._EnumCmdRsp;
        OnSetControlValue(rspcmd);
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
    }
    private void OnRspSetRecorderQuality(RSP_SET_RECORDER_QUALITY_CMD msg)
    {
        string cmdrsp = msg.GetName();
        var item = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(cmdrsp);
        ENUM_COMMAND_DEF rspcmd = item._EnumCmdRsp;
        OnSetControlValue(rspcmd);
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
    }
    private void OnRspSetPhotoQuality(RSP_SET_PHOTO_QUALITY_CMD msg)
    {
        string cmdrsp = msg.GetName();
        var item = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(cmdrsp);
        ENUM_COMMAND_DEF rspcmd = item._EnumCmdRsp;
        OnSetControlValue(rspcmd);
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
    }
    private void OnRspHardware(RSP_FIRMWARE_VERSION_CMD msg)
    {
        // Unlike the setting handlers, a firmware-version reply refreshes its control without
        // showing a toast.
        string cmdrsp = msg.GetName();
        var item = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(cmdrsp);
        ENUM_COMMAND_DEF rspcmd = item._EnumCmdRsp;
        OnSetControlValue(rspcmd);
    }
    private void OnRspRecordAudio(RSP_SET_MUTE_CMD msg)
    {
        string cmdrsp = msg.GetName();
        var item = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(cmdrsp);
        ENUM_COMMAND_DEF rspcmd = item._EnumCmdRsp;
        OnSetControlValue(rspcmd);
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
    }
    private void OnRspSoundSwitch(RSP_SET_KEYTONE_CMD msg)
    {
        string cmdrsp = msg.GetName();
        var item = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(cmdrsp);
        ENUM_COMMAND_DEF rspcmd = item._EnumCmdRsp;
        OnSetControlValue(rspcmd);
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
    }
    private void OnRspExposure(RSP_SET_EXPOSURE_CMD msg)
    {
        string cmdrsp = msg.GetName();
        var item = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(cmdrsp);
        ENUM_COMMAND_DEF rspcmd = item._EnumCmdRsp;
        OnSetControlValue(rspcmd);
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
    }
    private void OnRspWhiteBalance(RSP_SET_WHITE_BALANCE_CMD msg)
    {
        string cmdrsp = msg.GetName();
        var item = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(cmdrsp);
        ENUM_COMMAND_DEF rspcmd = item._EnumCmdRsp;
        OnSetControlValue(rspcmd);
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
    }
    private void OnRspFactoryReset(RSP_FACTORY_RESET_CMD msg)
    {
        // Factory reset only shows the success toast; no control is refreshed here.
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
    }
    private void OnRspFormatTfCard(RSP_FORMAT_TF_CARD_CMD msg)
    {
        // The response is not handled at once: a coroutine delays it, so the waiting-lock dialog
        // stays up for two more seconds after the reply arrives.
        StartCoroutine(RspWaitSuccess());
    }
    IEnumerator RspWaitSuccess()
    {
        // After the two-second wait, the waiting-lock confirm view is closed first and then the
        // success toast is shown. Because this runs as the controller's coroutine, deactivating
        // its GameObject during the wait cancels both steps.
        yield return new WaitForSeconds(2f);
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
    }
}
