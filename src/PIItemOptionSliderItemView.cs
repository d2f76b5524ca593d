/*
 * Option-picker entry that treats a slider's value as a fraction from 0 to 1 of the range given by
 * SetMinMax, and shows the integer result. Moving the slider stores the value text through
 * DoAppCmd or SetSValueByCmd, as the text entry does. SetStringValue moves the slider without
 * firing that handler.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using DG.Tweening;
using System;
using HardwareInterface;
public class PIItemOptionSliderItemView : PIItemOptionItemBaseView
{
    public Slider mSlider;


    public Text mMin;
    public Text mMax;
    public Text mCurValue;
    /// <summary>
    /// Both bounds stay 0 until SetMinMax runs.
    /// </summary>
    private long min;
    private long max;
    
    

    protected override void OnEnable()
    {
        base.OnEnable();

        if (mSlider)
        {
            mSlider.onValueChanged.AddListener(OnChangeValue);
        }


    }


    protected override void OnDisable()
    {
        base.OnDisable();

        if (mSlider)
        {
            mSlider.onValueChanged.RemoveAllListeners();
        }
    }


    void OnChangeValue(float v)
    {

        string curStr = GetCurValue(v);
        mCurValue.text = curStr;

        var cmd = mItem._EnumCmdReq;

        if (cmd == ENUM_COMMAND_DEF.NONE)
        {
            PISettingDeviceParser.DoAppCmd(mItem, mValue, null, curStr);
        }
        else
        {
            PISettingDeviceParser.SetSValueByCmd(cmd, curStr, mValue);
        }
    }

    public override void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {
    }

    public void SetStringValue(string s)
    {
        float progress = GetCurProgress(s);

        // Uses SetValueWithoutNotify so that displaying a value does not store it again through
        // OnChangeValue.
        mSlider.SetValueWithoutNotify(progress);
        mCurValue.text = s;

    }

    public void SetMinMax(long min, long max)
    {
        mMin.text = min.ToString();
        mMax.text = max.ToString();

    
      
        this.min = min;
        this.max = max;
    }

    string GetCurValue(float v)
    {
        // Linear map with truncation: with min 10, max 20 and v 0.55, 10*0.55+10 = 15.5, which is
        // shown as "15".
        return ((int)((max - min) * v + min)).ToString();
    }

    float GetCurProgress(string s)
    {
        // Inverse of GetCurValue: "15" with min 10 and max 20 gives 5/10 = 0.5. Convert.ToInt64
        // throws on non-numeric text, and SetMinMax must run first so that max minus min is not
        // zero.
        long cur = Convert.ToInt64(s);
        return (float)(cur - min) / (float)(max - min);
    }
}
