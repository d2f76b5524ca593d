/*
 * Fills a scroll list with one row per item of the sub-page whose title is set in the inspector.
 * The page config is resolved in Awake and the rows are instantiated in Start, each row receiving
 * its data item right after it is created.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using HardwareInterface;
public class PISettingScrollView:UIView
{
    public string _TableTitleName;
    public GameObject _ItemPrefab;

    private SettingPageConfig _PageConfig;
    private ScrollRect _ScrollRect;

    protected override void Awake()
    {
        base.Awake();
        _PageConfig = HardwareInterfaceManager.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetSubTableSettingPageConfig(_TableTitleName);
    }

    protected override void Start()
    {
        base.Start();
        _ScrollRect = gameObject.GetComponent<ScrollRect>();
        var datalist = _PageConfig.GetItems();
        foreach(var data in datalist)
        {
            CreateOneItem(data);
        }
    }

    private void CreateOneItem(SettingPageConfig.SettingItem item)
    {
        GameObject newgo = Instantiate<GameObject>(_ItemPrefab);
        // Assigning parent directly keeps the world transform, so the local scale is reset to one
        // afterwards. The data item is set here, before the row's own Start reads it.
        newgo.transform.parent = _ScrollRect.content.transform;
        newgo.transform.localScale = Vector3.one;
        PISettingScrollItemView itemview = newgo.GetComponent<PISettingScrollItemView>();
        itemview._DataItem = item;
    }
}
