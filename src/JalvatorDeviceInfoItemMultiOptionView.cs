/// <summary>
/// Shows a setting's current value as the localized name of the first option whose _Value equals
/// it; with no match, the text is cleared and the command, option count and value are logged.
/// Nothing happens when mDesc is missing.
/// </summary>
public class JalvatorDeviceInfoItemMultiOptionView : PIDeviceInfoItemMultiOptionView
{
    public override void SetCurrentValue(string value)
    {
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
