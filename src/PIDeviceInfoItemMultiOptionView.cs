/*
 * Setting row whose button opens the option picker through the base ShowOptionItemsEvent, passing
 * this row as the parent. The button is enabled unless the item carries a device command and the
 * device is offline. Unlike the sibling rows, that check runs after base.OnEnable. SetCurrentValue
 * keeps the base lookup of the option's localized name.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using DG.Tweening;
using HardwareInterface;

public class PIDeviceInfoItemMultiOptionView : PIDeviceInfoItemBaseView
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
        base.OnEnable();

        CheckOnline();

        // Cleared with RemoveAllListeners in OnDisable, so each enable leaves exactly one click
        // handler.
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
        ShowOptionItemsEvent();
    }



    public override void SetCurrentValue(int value)
    {
        base.SetCurrentValue(value);


    }

}
