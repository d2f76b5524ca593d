/*
 * One tappable row of a setting list. It shows the localized title of its data item, opens the
 * shared option popup for that item on click, and hides the popup when the row is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using HardwareInterface;

public class PISettingScrollItemView:UIView
{
    [HideInInspector]
    public SettingPageConfig.SettingItem _DataItem;
    public LocalizedText _TitleText;
    public Button _ClickBtn;
    /// <summary>
    /// _DataItem must be assigned before Start runs, because the title is read from it here.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        _ClickBtn.onClick.AddListener(OnClick);
        _TitleText.SetLocalizationName(_DataItem._Title);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _ClickBtn.onClick.RemoveAllListeners();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        PIItemOptionView.Instance.Hide();
    }

    private void OnClick()
    {
        PIItemOptionView.Instance.Show(_DataItem, null);
    }
}
