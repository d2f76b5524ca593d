/*
 * Builds a settings list from one sub-table of the device's main setting page config, chosen by
 * _TableTitleName. Awake looks up that sub-table. Start then finds the ScrollRect on the same
 * object and creates one item prefab per setting under its content, giving each item its data.
 */
using UnityEngine;
using CoreFramework;
using UnityEngine.UI;

public class USBSettingScrollView : UIView {

    public string _TableTitleName;

    public GameObject _ItemPrefab;

    private SettingPageConfig _PageConfig;

    ScrollRect _ScrollRect;
	// Use this for initialization
    override protected void Awake()
    {
        base.Awake();
        _PageConfig = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetSubTableSettingPageConfig(_TableTitleName);
    }

	override protected void Start () 
    {
        base.Start();

        _ScrollRect = gameObject.GetComponent<ScrollRect>();

        System.Collections.Generic.List<SettingPageConfig.SettingItem> list = _PageConfig.GetItems();

        foreach (SettingPageConfig.SettingItem item in list)
        {
            CreateOneItem(item);
        }
    }

    void CreateOneItem(SettingPageConfig.SettingItem item)
    {
        GameObject child = Instantiate(_ItemPrefab);
        // Assigning parent keeps the object's world scale, so local scale is reset to one
        // afterwards to undo any scaling the parent applied.
        child.transform.parent = _ScrollRect.content.transform;
        child.transform.localScale = Vector3.one;
        USBSettingScrollItemView view = child.GetComponent<USBSettingScrollItemView>();
        view._DataItem = item;        
    }
}
