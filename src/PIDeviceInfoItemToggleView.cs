/*
 * Setting row backed by a PIToggle. It links the toggle back to this row in OnEnable and enables
 * the toggle unless the item has a device command and the device is offline.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using DG.Tweening;
public class PIDeviceInfoItemToggleView : PIDeviceInfoItemBaseView
{
    public PIToggle mToggle;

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
                if (!MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.IsOnline())
                {
                    mToggle.enabled = false;
                }
                else
                {
                    mToggle.enabled = true;
                }
            }
            else
            {
                mToggle.enabled = true;
            }
        }
    }

    protected override void OnEnable()
    {
        CheckOnline();


        base.OnEnable();

        if (mToggle)
        {
            mToggle._ParentItem = this;
        }

    }

    protected override void OnDisable()
    {
        base.OnDisable();

    }
    //重写开关的方法
    public override void SetCurrentValue(int value)
    {
        // Only 1 shows as on; any other value, such as 0 or 2, shows as off.
        mToggle.isOn = value == 1;


    }


}
