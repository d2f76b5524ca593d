/*
 * Shows a setting's current value as the localized name of the first option whose _Value matches
 * exactly, and clears the text and logs when none matches.
 */
using UnityEngine;

public class JalvatorDeviceInfoItemSimpleView : PIDeviceInfoItemSimpleView
{
    public override void SetCurrentValue(string value)
    {
        // Logs every call before the mDesc check, so values are recorded even when there is no
        // label to update.
        Debug.LogFormat("SetCurrentValue  -> cmd:{0} optionCount:{1} value:{2}",
            this._SettingItem._CmdReq,
            this._SettingItem._OptionTable._Items.Count, value);

        if (this.mDesc)
        {
            var optionItem = this._SettingItem._OptionTable._Items.Find(optionItem1 => optionItem1._Value == value);
            if (optionItem != null)
            {
                this.mDesc.SetLocalizationName(optionItem._Name);
            }
            else
            {
                this.mDesc.text = string.Empty;
                UnityEngine.Debug.LogFormat("item set value error -> cmd:{0} optionCount:{1} value:{2}",
                    _SettingItem._CmdReq,
                    _SettingItem._OptionTable._Items.Count, value);
            }

        }

    }
}
