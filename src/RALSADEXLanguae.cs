/*
 * Language entry in the settings screen. A toggle reveals a language panel and a close button
 * hides it. onClick opens the option picker for the app's language setting item.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;

public class RALSADEXLanguae : UIView
{
    [HideInInspector]
    public SettingPageConfig.SettingItem _DataItem;

    public Toggle LanguageBtn;
    public GameObject languageToggle;
    public Button closeBtn;
    protected override void Start()
    {
        base.Start();
        // The toggle starts off every time the view starts.
        LanguageBtn.isOn = false;
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        LanguageBtn.onValueChanged.AddListener(onClickToggle);
        closeBtn.onClick.AddListener(onCloseBtn);
    }

    public void onClick()
    {
        // The setting item is looked up by its app command from the remote device service's main
        // settings, not taken from _DataItem.
        SettingPageConfig.SettingItem item = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByAppCmd(ENUM_APPSETTINGCMD.APPSETTING_LANGUAGE);
        PIItemOptionView.Instance.Show(item);
    }

    public void onCloseBtn()
    {
        languageToggle.gameObject.SetActive(false);
    }
    public void onClickToggle(bool b)
    {
        if(b)
        {
            languageToggle.gameObject.SetActive(true);
        }else
        {
            languageToggle.gameObject.SetActive(true);
        }
    }
}
