/*
 * Finds which option in a setting's option table should be shown as checked. The device's cached
 * value is used only when the device is online, the command is nonzero and the connected device
 * supports it. Every other case takes the app-side value, from the parent view when one is given
 * and otherwise from the item.
 */
using HardwareInterface;

public class JalvatorItemOptionView : PIItemOptionView
{

    protected override int GetCheckedIndex(SettingPageConfig.SettingItem item,
                                           PIDeviceInfoItemBaseView parentbaseview)
    {
        var cmd = item._EnumCmdReq;
        int value = -1;
        if (HardwareInterfaceManager.Instance.IsOnline())
        {
            if (cmd != 0 && HardwareInterfaceManager.Instance.GetLocalDeviceService()
                                                     .GetConnectedDevice()
                                                     .ContainsCmd(cmd))
            {
                var sValue = PISettingDeviceParser.GetStringValueByCmd(cmd, 0);
                // Gives the index of the first option whose _Value equals the cached string, or -1
                // when none matches.
                value = item._OptionTable._Items.FindIndex(optionItem => optionItem._Value == sValue);
            }
            else
            {
                if (parentbaseview == null)
                {
                    value = PISettingDeviceParser.GetAppCmdValue(item);
                }
                else
                {
                    value = PISettingDeviceParser.GetAppCmdValue(parentbaseview);
                }
            }
        }
        else
        {
            if (parentbaseview == null)
            {
                value = PISettingDeviceParser.GetAppCmdValue(item);
            }
            else
            {
                value = PISettingDeviceParser.GetAppCmdValue(parentbaseview);
            }
        }
        return value;
    }
}
