/*
 * Setting row that opens a nested settings page: its button asks PIDeviceInfoView to show
 * mPageConfig in the sub-settings container, and does nothing when no page config is assigned. It
 * has no online check, so the button stays usable while the device is offline.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using DG.Tweening;

public class PIDeviceInfoItemSubTableView : PIDeviceInfoItemBaseView
{

    public SettingPageConfig mPageConfig;

    public Button mButton;

   



    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        
        base.OnEnable();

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


    public virtual void OnClick()
    {

        if (mPageConfig != null)
        {
            this.ControllerInstance<PIDeviceInfoController>().ViewInstance<PIDeviceInfoView>().ShowSubSetting(mPageConfig);
        }
    }
}
