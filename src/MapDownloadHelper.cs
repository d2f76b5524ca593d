/*
 * Builds offline map rows by cloning one cached template and placing each row at a fixed height
 * step under a given root.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

public class MapDownloadHelper
{
	private static GameObject _downloadItem;

	/// <summary>
	/// The template is loaded and instantiated once on first use and then cloned for each row.
	/// </summary>
	private static GameObject downloadItem
	{
		get
		{
			if (_downloadItem == null)
			{
				_downloadItem = (Object.Instantiate(Resources.Load("offlineMapItem")) as GameObject);
			}
			return _downloadItem;
		}
	}

	public static void SetMapDataItemView(MapDataItem item, GameObject root, MapDataItem.MapItemStatus mItemStatus, Vector2 pos)
	{
		RectTransform rectTransform = Object.Instantiate(downloadItem, root.transform).transform as RectTransform;
		rectTransform.anchoredPosition = pos;
		// Zero horizontal offsets stretch the row to the root's width while keeping its height.
		rectTransform.offsetMax = new Vector2(0f, rectTransform.offsetMax.y);
		rectTransform.offsetMin = new Vector2(0f, rectTransform.offsetMin.y);
		rectTransform.localScale = Vector3.one;
		item.setMapItemState(mItemStatus);
		rectTransform.GetComponent<JalvatorOfflineMapItem>().Show(item);
	}

	public static Vector2 GetPosByIndex(int index)
	{
		// Rows stack downward, ITEM_HEIGHT apart: index 3 gives y = -225.
		return new Vector2(0f, MapDownloadView.ITEM_HEIGHT * -index);
	}
}
