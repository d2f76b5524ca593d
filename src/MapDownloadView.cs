/*
 * Drives the offline map download page, which switches between a main list and a search list
 * inside one view. The main list is rebuilt from header templates and item rows positioned by
 * running indexes, and searching filters cached city entries by substring. isMainRoot records
 * which page is showing so the back button either returns to the main page or leaves the view, and
 * search entry and cancel keep a pushed back handler paired with a pop.
 */
using System;
using System.Collections.Generic;
using CoreFramework;
using HardwareInterface.Jalvator;
using UnityEngine;
using UnityEngine.UI;

public class MapDownloadView : UIView
{
	/// <summary>
	/// Set by the first enabled instance and not replaced by later ones.
	/// </summary>
	public static MapDownloadView instance;

	public InputField textInput;

	public GameObject mainRoot;

	public GameObject searchRoot;

	public GameObject mainPage;

	public GameObject searchPage;

	public Button backBtn;

	public Button searchCancelBtn;

	public bool isMainRoot;

	/// <summary>
	/// Row spacing in pixels used by MapDownloadHelper.GetPosByIndex.
	/// </summary>
	public const int ITEM_HEIGHT = 75;

	private GameObject _downloadingGo;

	private GameObject _tobeupdateGo;

	private GameObject _downloadedGo;

	private List<MapDataItem> _allMapPlaceData;

	private int mainIndex;

	private int SearchIndex;

	/// <summary>
	/// Header templates are instantiated once on first access and cloned each time the main list is
	/// rebuilt.
	/// </summary>
	private GameObject downloadingGo
	{
		get
		{
			if (_downloadingGo == null)
			{
				_downloadingGo = (UnityEngine.Object.Instantiate(Resources.Load("downloading")) as GameObject);
			}
			return _downloadingGo;
		}
	}

	private GameObject tobeupdateGo
	{
		get
		{
			if (_tobeupdateGo == null)
			{
				_tobeupdateGo = (UnityEngine.Object.Instantiate(Resources.Load("tobeupdated")) as GameObject);
			}
			return _tobeupdateGo;
		}
	}

	private GameObject downloadedGo
	{
		get
		{
			if (_downloadedGo == null)
			{
				_downloadedGo = (UnityEngine.Object.Instantiate(Resources.Load("downloaded")) as GameObject);
			}
			return _downloadedGo;
		}
	}

	private List<MapDataItem> tobeupdateList => new List<MapDataItem>();

	public List<MapDataItem> downloadingList
	{
		get
		{
			return new List<MapDataItem>();
		}
	}

	public List<MapDataItem> downloadedList
	{
		get
		{
			return new List<MapDataItem>();
		}
	}

	/// <summary>
	/// Each enable rebuilds the main page and clears any earlier search text.
	/// </summary>
	protected override void OnEnable()
	{
		if (!instance)
		{
			instance = this;
		}
		textInput.onEndEdit.AddListener(OnInputSubmit);
		backBtn.onClick.AddListener(onBackClick);
		searchCancelBtn.onClick.AddListener(onSearchCancelClick);
		ShowMainView();
	}

	/// <summary>
	/// Removes all runtime listeners from these controls, covering the ones added in OnEnable.
	/// </summary>
	protected override void OnDisable()
	{
		textInput.onEndEdit.RemoveAllListeners();
		backBtn.onClick.RemoveAllListeners();
		searchCancelBtn.onClick.RemoveAllListeners();
	}

	/// <summary>
	/// Fetched once from the service and cached; province entries are dropped so searches match
	/// only non-province entries.
	/// </summary>
	private List<MapDataItem> allMapPlaceData
	{
		get
		{
			if (_allMapPlaceData == null)
			{
				_allMapPlaceData = JalvatorService.instance.GetAllCitiesAndProvinces();
				// Iterates backward so removing an entry does not shift the indexes still to be
				// visited.
				for (int i = _allMapPlaceData.Count - 1; i >= 0; i--)
				{
					if (_allMapPlaceData[i].getIsProvince())
					{
						_allMapPlaceData.Remove(_allMapPlaceData[i]);
					}
				}
			}
			return _allMapPlaceData;
		}
	}

	/// <summary>
	/// Resets mainIndex, then lays out the downloading header, its rows, the downloaded header and
	/// its rows, each one slot below the last; with two downloading rows, the downloaded header
	/// lands at index 3, y = -225.
	/// </summary>
	private void ShowMainView()
	{
		Debug.LogFormat("ShowMainView");
		searchPage.SetActive(false);
		searchCancelBtn.gameObject.SetActive(false);
		mainPage.SetActive(true);
		mainIndex = 0;
		textInput.text = string.Empty;
		isMainRoot = true;
		if (mainRoot != null)
		{
			// Old children are destroyed so a rebuild does not stack over the previous layout.
			mainRoot.transform.DestroyAllChild();
		}
		RectTransform downloadingHeader = UnityEngine.Object.Instantiate(downloadingGo, mainRoot.transform).transform as RectTransform;
		downloadingHeader.anchoredPosition = MapDownloadHelper.GetPosByIndex(mainIndex);
		downloadingHeader.offsetMax = new Vector2(0f, downloadingHeader.offsetMax.y);
		downloadingHeader.offsetMin = new Vector2(0f, downloadingHeader.offsetMin.y);
		downloadingHeader.localScale = Vector3.one;
		mainIndex++;
		foreach (MapDataItem downloading in downloadingList)
		{
			MapDownloadHelper.SetMapDataItemView(downloading, mainRoot, MapDataItem.MapItemStatus.Downloading, MapDownloadHelper.GetPosByIndex(mainIndex));
			mainIndex++;
		}
		RectTransform downloadedHeader = UnityEngine.Object.Instantiate(downloadedGo, mainRoot.transform).transform as RectTransform;
		downloadedHeader.anchoredPosition = MapDownloadHelper.GetPosByIndex(mainIndex);
		downloadedHeader.offsetMax = new Vector2(0f, downloadedHeader.offsetMax.y);
		downloadedHeader.offsetMin = new Vector2(0f, downloadedHeader.offsetMin.y);
		downloadedHeader.localScale = Vector3.one;
		mainIndex++;
		foreach (MapDataItem downloaded in downloadedList)
		{
			MapDownloadHelper.SetMapDataItemView(downloaded, mainRoot, MapDataItem.MapItemStatus.Downloaded, MapDownloadHelper.GetPosByIndex(mainIndex));
			mainIndex++;
		}
	}

	private List<MapDataItem> MapDataItemTest => new List<MapDataItem>
	{
		new MapDataItem("北京", "10MB", isProvince: false),
		new MapDataItem("上海", "12.65MB", isProvince: false),
		new MapDataItem("广州", "14.65MB", isProvince: false),
		new MapDataItem("深圳", "13.65MB", isProvince: false),
		new MapDataItem("成都", "12.65MB", isProvince: false),
		new MapDataItem("武汉", "18.65MB", isProvince: false),
		new MapDataItem("四川", "18.65MB", isProvince: false),
		new MapDataItem("香港", "18.65MB", isProvince: false),
		new MapDataItem("香蕉", "18.65MB", isProvince: true),
		new MapDataItem("台湾", "18.65MB", isProvince: true),
		new MapDataItem("拉萨", "18.65MB", isProvince: true),
		new MapDataItem("拉皮条", "18.65MB", isProvince: true),
		new MapDataItem("一", "18.65MB", isProvince: true),
		new MapDataItem("一二", "18.65MB", isProvince: true),
		new MapDataItem("一二三", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true),
		new MapDataItem("一二三四", "18.65MB", isProvince: true)
	};

	/// <summary>
	/// Clears earlier results and marks the search page as showing so back returns to the main
	/// page.
	/// </summary>
	private void ShowSearchView()
	{
		Debug.LogFormat("ShowSearchView");
		if (searchRoot != null)
		{
			searchRoot.transform.DestroyAllChild();
		}
		mainPage.SetActive(false);
		searchPage.SetActive(true);
		searchCancelBtn.gameObject.SetActive(true);
		isMainRoot = false;
	}

	/// <summary>
	/// Keeps entries whose name contains the keywords, in input order; an empty keyword would match
	/// every entry.
	/// </summary>
	private List<MapDataItem> searchDataChange(string keywords, List<MapDataItem> data)
	{
		List<MapDataItem> list = new List<MapDataItem>();
		foreach (MapDataItem datum in data)
		{
			int index = datum.getName().IndexOf(keywords);
			if (index > -1)
			{
				Debug.LogFormat("搜索到字符串: {0}", datum.getName());
				list.Add(datum);
			}
		}
		return list;
	}

	private void OnInputSubmit(string str)
	{
		// Empty or null input returns without touching the results.
		if (StringExtension.IsNullOrEmpty(str))
		{
			return;
		}
		List<MapDataItem> list = searchDataChange(str, allMapPlaceData);
		SearchIndex = 0;
		if (list == null)
		{
			return;
		}
		foreach (MapDataItem item in list)
		{
			// An entry starts as None and becomes Downloaded when any downloaded entry has the
			// same name.
			MapDataItem.MapItemStatus mItemStatus = MapDataItem.MapItemStatus.None;
			foreach (MapDataItem downloaded in downloadedList)
			{
				if (downloaded.getName() == item.getName())
				{
					mItemStatus = MapDataItem.MapItemStatus.Downloaded;
				}
			}
			// Results are placed from slot 0 under searchRoot, one ITEM_HEIGHT apart.
			MapDownloadHelper.SetMapDataItemView(item, searchRoot, mItemStatus, MapDownloadHelper.GetPosByIndex(SearchIndex));
			SearchIndex++;
		}
	}

	/// <summary>
	/// From search, back returns to the main page; from the main page it notifies the device info
	/// view. Either way one back handler is popped.
	/// </summary>
	private void onBackClick()
	{
		if (!isMainRoot)
		{
			ShowMainView();
		}
		else
		{
			this.ControllerInstance<JalvatorDeviceInfoController>().ViewInstance<JalvatorDeviceInfoView>().MapDownloadBack();
		}
		MonoSingleton<AppMain>.Instance.PopOnBack();
	}

	/// <summary>
	/// Pushes onSearchCancelClick as a back handler so a back action leaves search; the cancel
	/// handler pops it again.
	/// </summary>
	public void OnInputPointerClick()
	{
		ShowSearchView();
		MonoSingleton<AppMain>.Instance.PushOnBack(onSearchCancelClick);
	}

	private void onSearchCancelClick()
	{
		ShowMainView();
		MonoSingleton<AppMain>.Instance.PopOnBack();
	}
}
