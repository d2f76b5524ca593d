/*
 * One row of a settings scroll list. It shows the item's localized title and, when clicked, opens
 * the shared option popup for that item with no parent device-info view. The creator must set
 * _DataItem and _WTItemOptionView before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class RZSettingScrollItemView : CoreFramework.UIView
{
    // hide components.
    [HideInInspector]
    public SettingPageConfig.SettingItem _DataItem;
    [HideInInspector]
    public RZWTPIItemOptionView _WTItemOptionView;
    public LocalizedText _TitleText;
    public Button _ClickBtn;

    protected override void Start () 
    {
        base.Start ();
        _ClickBtn.onClick.AddListener(OnClick);
        _TitleText.SetLocalizationName(_DataItem._Title);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _ClickBtn.onClick.RemoveAllListeners();
    }

    void OnClick()
    {
        _WTItemOptionView.Show(_DataItem, null);

    }
}
