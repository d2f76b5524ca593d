/*
 * Setting row whose button hands its item first to PISettingDeviceParser.DoAppCmd. On a false
 * return it calls the base ClickEvent, which runs the confirm-and-send flow for commands such as
 * card format or factory reset. The button is enabled unless the item has a device command and the
 * device is offline; this is checked in Start and before base.OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using DG.Tweening;
using HardwareInterface;
public class PIDeviceInfoItemSimpleView : PIDeviceInfoItemBaseView
{
    public Button mButton;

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

    protected override void OnEnable()
    {
        CheckOnline();

        base.OnEnable();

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
        if (!PISettingDeviceParser.DoAppCmd(_SettingItem, 0, this, string.Empty))
        {
            ClickEvent();
        }
    }

}
