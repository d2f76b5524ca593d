/*
 * Option-picker entry backed by a PIOptionItemToggle that is linked back to it on enable.
 * Selecting an option stores the value through SetValueByCmd and then sends the command with that
 * value to the device. Items without a command are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using DG.Tweening;
using HardwareInterface;

public class PIItemOptionItemView : PIItemOptionItemBaseView
{
    public PIOptionItemToggle mToggle;
    protected override void OnEnable()
    {
        base.OnEnable();

        if (mToggle)
        {
            mToggle._ParentItem = this;
        }
    }

    public override void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {
        ENUM_COMMAND_DEF cmd = item._EnumCmdReq;
        if (cmd == ENUM_COMMAND_DEF.NONE)
        {
            return;
        }

        PISettingDeviceParser.SetValueByCmd(cmd, value, null);

        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(cmd, value);
    }
}
