/*
 * Shows one setting item in a scrolling list and opens an option editor when it is clicked.
 * USBSettingScrollView assigns _DataItem right after instantiation, before Start reads its title
 * key. A click opens PIItemOptionView for items whose control type is "InputTable" and
 * WTPIItemOptionView for all others. Disabling the item hides both editors.
 */
using UnityEngine;
using CoreFramework;
using UnityEngine.UI;

public class USBSettingScrollItemView : UIView
{

    [HideInInspector]
    public SettingPageConfig.SettingItem _DataItem;
    public LocalizedText _TitleText;

    public Button _ClickBtn;

    override protected void Start()
    {
        base.Start();
        _ClickBtn.onClick.AddListener(OnClick);
        _TitleText.SetLocalizationName(_DataItem._Title);
    }

    override protected void OnDestroy()
    {
        base.OnDestroy();
        _ClickBtn.onClick.RemoveAllListeners();
    }

    void OnClick()
    {
        if (_DataItem._ControlType == "InputTable")
        {
            PIItemOptionView.Instance.Show(_DataItem);
        }
        else
        {
            WTPIItemOptionView.Instance.Show(_DataItem);
        }
    }

    override protected void OnEnable()
    {
        base.OnEnable();
    }

    override protected void OnDisable()
    {
        base.OnDisable();
        WTPIItemOptionView.Instance.Hide();
        PIItemOptionView.Instance.Hide();
    }

}
