/*
 * Base for entries in the option picker. It carries the setting item, the option it shows, a
 * command, an integer value and the parent row, all hidden from the Inspector. Start localizes the
 * title from the option's name when one is set, and subclasses override OptionItemSelectEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using DG.Tweening;

public class PIItemOptionItemBaseView : UIView
{
    [HideInInspector]
    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;
    [HideInInspector]
    public SettingPageConfig.SettingItem mItem;
    [HideInInspector]
    public SettingPageConfig.OpionTable.OptionItem mOptionItem;
    [HideInInspector]
    public ENUM_COMMAND_DEF mCmd;
    [HideInInspector]
    public int mValue;

    public LocalizedText mTitle;


    protected override void Start()
    {
        base.Start();
        if (mOptionItem != null)
        {
            mTitle.SetLocalizationName(mOptionItem._Name);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        
    }

    public virtual void UpdateView()
    {


    }

    public virtual void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {
    }
}
