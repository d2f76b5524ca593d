/*
 * Option-picker entry for free text: each text change and the end of editing pass the current text
 * on. With no device command, the text goes to PISettingDeviceParser.DoAppCmd along with mValue.
 * Otherwise it is stored through SetSValueByCmd for the item's command, and no request is sent
 * from here.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using DG.Tweening;
using HardwareInterface;



//文本输入选项
public class PIItemOptionInputItemView : PIItemOptionItemBaseView
{
    public InputField mInput;

    public LocalizedText mPlaceHolder;
    protected override void OnEnable()
    {
        base.OnEnable();

        if (mInput)
        {
            mInput.onEndEdit.AddListener(OnEndEdit);
            mInput.onValueChanged.AddListener(OnValueChanged);
        }

    }
    protected override void OnDisable()
    {
        base.OnDisable();

        if (mInput)
        {
            // Removes only these two handlers, unlike the rows that clear all listeners.
            mInput.onEndEdit.RemoveListener(OnEndEdit);
            mInput.onValueChanged.RemoveListener(OnValueChanged);
        }
    }

    void OnValueChanged(string s)
    {
        SetString(s);
    }

    void OnEndEdit(string s)
    {
        SetString(s);
    }

    void SetString(string s)
    {
        ENUM_COMMAND_DEF cmd = this.mItem._EnumCmdReq;

        if (cmd == ENUM_COMMAND_DEF.NONE)
        {
            PISettingDeviceParser.DoAppCmd(mItem, mValue, null, s);
        }
        else
        {
            PISettingDeviceParser.SetSValueByCmd(cmd, s, mValue);
        }
    }

    public override void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {
    }


    //设置当前文本和占位提示
    public void SetStringValue(string s, string holderkey)
    {

        // Assigning InputField.text raises onValueChanged, so while enabled SetString also runs
        // with this text.
        mInput.text = s;
        mPlaceHolder.SetLocalizationName(holderkey);
    }
}
