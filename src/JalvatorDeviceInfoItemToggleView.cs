/*
 * Sends a toggle setting to the device as "on" or "off" for its request command; while offline, it
 * shows a not-connected toast and sends nothing.
 */
using HardwareInterface;
using HardwareInterface.Jalvator;

public class JalvatorDeviceInfoItemToggleView : PIDeviceInfoItemToggleView
{
    public override void ToggleEvent(bool value)
    {
        if (!HardwareInterfaceManager.Instance.IsOnline())
        {
            PIToastView.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("connect_not_connected"));
            return;
        }
        var cmd = this._SettingItem._EnumCmdReq;
        var sValue = value ? "on" : "off";

        HardwareInterfaceManager.Instance.Req_Command(cmd, sValue);
    }

}
