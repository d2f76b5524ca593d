/*
 * Shows one option as plain text: PIItemOptionView.Show passes the value through SetStringValue,
 * OnEnable makes the text visible, and selection events are ignored.
 */
using UnityEngine;
using HardwareInterface;
using UnityEngine.UI;

public class PIItemOptionTextItemView : PIItemOptionItemBaseView
{
    public Text mText;

    protected override void OnEnable()
    {
        mText.gameObject.SetActive(true);
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {
       
    }

    public void SetStringValue(string s)
    {
        mText.text = s;
    }

}
