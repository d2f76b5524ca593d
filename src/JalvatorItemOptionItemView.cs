/*
 * Applies a chosen option: stores the option's value locally for its command, then sends the same
 * value to the device.
 */
using HardwareInterface;

public class JalvatorItemOptionItemView : PIItemOptionItemView
{

    public override void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {

        
        var cmd = item._EnumCmdReq;
        // With a command of 0, nothing is stored or sent.
        if (cmd == 0) return;
        // value is an index into the option table; for example, 2 picks the third item's _Value.
        var strValue = item._OptionTable._Items[value]._Value;
            PISettingDeviceParser.SetSValueByCmd(cmd, strValue);
            HardwareInterfaceManager.Instance.Req_Command(cmd, strValue);
    }

}
