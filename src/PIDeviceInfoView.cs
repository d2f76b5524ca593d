/*
 * Top-level device settings screen holding a main container and a sub-settings container. Start
 * builds the main page from the remote device service's main page config, and every OnEnable
 * returns to the main page. ShowSubSetting swaps to the sub container, rebuilds it and pushes
 * OnBack onto AppMain's back stack. The return button pops that entry, while the back handler only
 * switches containers.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using DG.Tweening;

public class PIDeviceInfoView : UIView
{
    public PIDeviceInfoDynamicPageView _MainSettingContainer;
    public PIDeviceInfoDynamicPageView _SubSettingContainer;
    public Button _SubReturnBtn;


    protected override void Start()
    {
        _MainSettingContainer.Recreate(MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._MainSettingPageConfig);

        PIItemOptionView.Instance.Hide();
    }

    protected override void OnEnable()
    {
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetDefaultPortraitOrientation();

        base.OnEnable();

        _SubReturnBtn.onClick.AddListener(OnSubReturn);

        ShowMainSetting();


    }

    protected override void OnDisable()
    {
        base.OnDisable();

        _SubReturnBtn.onClick.RemoveAllListeners();
    }


    public void ShowItemOption(SettingPageConfig.SettingItem item,PIDeviceInfoItemBaseView parent)
    {
        PIItemOptionView.Instance.Show(item, parent);
    }

    public PIItemOptionView GetOptionView()
    {
        return PIItemOptionView.Instance;
    }

    public void SetControlValue(ENUM_COMMAND_DEF cmd)
    {
        // Both containers are updated, including whichever one is hidden.
        _MainSettingContainer.SetControlValue(cmd);
        _SubSettingContainer.SetControlValue(cmd);
    }

    public void ShowMainSetting()
    {
         
        _MainSettingContainer.gameObject.SetActive(true);
        _SubSettingContainer.gameObject.SetActive(false);
    }

    public void ShowSubSetting(SettingPageConfig pageconfig)
    {
        _MainSettingContainer.gameObject.SetActive(false);
        _SubSettingContainer.gameObject.SetActive(true);
        // The entry is pushed before Recreate. OnSubReturn pops it, so each sub-page open is
        // matched by one pop when the return button is used.
        MonoSingleton<AppMain>.Instance.PushOnBack(OnBack);
        _SubSettingContainer.Recreate(pageconfig);
    }

    void OnBack()
    {
        ShowMainSetting();
    }


    void OnSubReturn()
    {

        ShowMainSetting();

        MonoSingleton<AppMain>.Instance.PopOnBack();
    }

}
