/*
 * Keeps the device settings screen in step with the device: while enabled, it runs the remote
 * video preview and listens for single-setting responses. A successful response shows a toast and
 * refreshes the sub container's control for the command held in
 * RSP_SET_SINGLE_SETTING_CMD.settingSingleREQEnumBuffer; a failed one only shows a toast.
 */
using CoreFramework;
using HardwareInterface;
using HardwareInterface.Jalvator;
using UnityEngine;
using UnityEngine.UI;

public class JalvatorDeviceInfoController : PIDeviceInfoController
{
    public JalvatorDeviceInfoDynamicPageView _MainSettingContainer;
    public JalvatorDeviceInfoDynamicPageView _SubSettingContainer;


    protected override void OnEnable()
    {
        Debug.Log("JalvatorDeviceInfoController OnEnable");

        base.OnEnable();

        Message.AddListener<RSP_SET_SINGLE_SETTING_CMD>(RefreshAllSettings);

        // 开启预览
        DeviceService ds = HardwareInterfaceManager.Instance.GetRemoteDeviceService();
        // Started here and stopped in OnDisable, so the preview runs only while the controller is
        // enabled.
        ds.StartVideoStream();
        Debug.LogFormat("ggg111:{0}",
            HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_SET_MUTE, 0));
    }

    protected override void OnDisable()
    {
        Debug.Log("JalvatorDeviceInfoController ---> OnDisable");

        base.OnDisable();
        Message.RemoveListener<RSP_SET_SINGLE_SETTING_CMD>(RefreshAllSettings);

        // 关闭预览
        DeviceService ds = HardwareInterfaceManager.Instance.GetRemoteDeviceService();
        ds.StopVideoStream();
    }


    void RefreshAllSettings(RSP_SET_SINGLE_SETTING_CMD msg)
    {
        bool result = msg.success;

        Debug.LogFormat("刷新设置:[{0}]", result);

        if (result)
        {
            PIToastView.Instance.ShowLocalizedText("setting_set_success");

            // Only the sub container is refreshed; the main container's controls are left as they
            // are.
            OnSetControlValue_Jalvator(RSP_SET_SINGLE_SETTING_CMD.settingSingleREQEnumBuffer);
        }
        else
        {
            PIToastView.Instance.ShowLocalizedText("setting_set_failed");
        }
    }

    void OnSetControlValue_Jalvator(ENUM_COMMAND_DEF ecmd)
    {
        _SubSettingContainer.SetControlValueByReqCmd(ecmd);
    }

}


public class JalvatorDeviceInfoDynamicPageView : PIDeviceInfoDynamicPageView
{
    public void SetControlValueByReqCmd(ENUM_COMMAND_DEF cmd)
    {
        string name = this.name;
        // A command without a registered control is ignored, so responses for settings that have
        // no control on this page do nothing here.
        if (_SettingItemControlReqDic.ContainsKey(cmd))
        {
            var sb = _SettingItemControlReqDic[cmd];
            PISettingDeviceParser.SetControlValueByCmd(sb, cmd);
        }


    }


}
