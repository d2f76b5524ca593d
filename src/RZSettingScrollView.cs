/*
 * Builds a settings sub-page as a scroll list. Awake looks up the sub-table named _TableTitleName
 * in the remote device's main setting config. Start instantiates one row prefab per item under the
 * ScrollRect's content. Each row receives its data item and the shared option popup before its own
 * Start reads them.
 */
using System.Collections.Generic;
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// These are scroll view with prefabs to show setting details, for setting subview
/// </summary>
public class RZSettingScrollView : UIView 
{
	public string				_TableTitleName;
	public GameObject _ItemPrefab;
	
	SettingPageConfig			_PageConfig;
	ScrollRect					_ScrollRect;

	protected override void Awake()
	{
		base.Awake();
		_PageConfig = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService ()._MainSettingPageConfig.GetSubTableSettingPageConfig (_TableTitleName);
	}

	protected override void Start () 
	{
		base.Start ();

		_ScrollRect = gameObject.GetComponent <ScrollRect>();

		List<SettingPageConfig.SettingItem> settingItems = _PageConfig.GetItems ();
		foreach (SettingPageConfig.SettingItem item in settingItems) {
			CreateOneItem(item);
		}
	}

	void CreateOneItem(SettingPageConfig.SettingItem item)
	{
		GameObject itemobj = GameObject.Instantiate (_ItemPrefab);
		// Assigning parent keeps the world transform, so the scale is reset to one afterwards to
		// undo any scaling from the content's hierarchy.
		itemobj.transform.parent = _ScrollRect.content.transform;
		itemobj.transform.localScale = Vector3.one;

		RZSettingScrollItemView itemview = itemobj.GetComponent <RZSettingScrollItemView>();
		itemview._DataItem = item;
		itemview._WTItemOptionView = RZWTPIItemOptionView.Instance;

	}
}
