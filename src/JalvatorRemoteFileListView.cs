/*
 * Extends the remote file browser with a third page for event (dynamic-type) files beside the
 * photo and video pages. The current type is held in m_CurrentFileType and kept in step with three
 * toggles and a scroll-snap pager: toggling, snapping and filling the view all route through
 * SetFileType. Most overrides call the base first and then apply the same operation to the event
 * list, either always or only while the dynamic type is current.
 */
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;

public class JalvatorRemoteFileListView : PIRemoteFileListView
{
	public Toggle mEventToggle;

	public PIFileListView mEventListView;

	public LayoutElement mEventFileLayoutElement;

	protected override void Start()
	{
		base.Start();
		// Sizes the event page to the parent rect so it fills one snap page.
		mEventFileLayoutElement.preferredWidth = mParentTranform.rect.width;
		mEventFileLayoutElement.preferredHeight = mParentTranform.rect.height;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		mEventToggle.onValueChanged.AddListener(OnToggleEventVideo);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		mEventToggle.onValueChanged.RemoveListener(OnToggleEventVideo);
	}

	/// <summary>
	/// Moves the page marker with horizontal scroll: normalized x from 0 to 1 maps to -130..130, so
	/// 0.5 gives 0; the clamp holds it in range when the scroll overshoots past either end.
	/// </summary>
	protected override void Update()
	{
		if ((bool)mScrollRect)
		{
			Vector2 anchoredPosition = mMovableMarkRectTrans.anchoredPosition;
			anchoredPosition.x = mScrollRect.normalizedPosition.x * 260f - 130f;
			anchoredPosition.x = Mathf.Clamp(anchoredPosition.x, -130f, 130f);
			mMovableMarkRectTrans.anchoredPosition = anchoredPosition;
		}
	}

	/// <summary>
	/// Each branch detaches listeners before setting isOn and reattaches them after, so the
	/// programmatic change does not fire the toggle handlers and re-enter SetFileType. Snap indices
	/// 0, 1 and 2 are the photo, video and event pages; any other type only updates
	/// m_CurrentFileType.
	/// </summary>
	public override void SetFileType(RawFile.FileType type)
	{
		m_CurrentFileType = type;
		if (type == RawFile.FileType.TYPE_PHOTO)
		{
			if ((bool)mScrollSnap)
			{
				mScrollSnap.SetCenterIndex(0);
			}
			mImageToggle.onValueChanged.RemoveAllListeners();
			mImageToggle.isOn = true;
			mImageToggle.onValueChanged.AddListener(OnToggleImage);
			mVideoToggle.onValueChanged.RemoveAllListeners();
			mVideoToggle.isOn = false;
			mVideoToggle.onValueChanged.AddListener(OnToggleVideo);
			mEventToggle.onValueChanged.RemoveAllListeners();
			mEventToggle.isOn = false;
			mEventToggle.onValueChanged.AddListener(OnToggleEventVideo);
		}
		else if (type == RawFile.FileType.TYPE_VIDEO)
		{
			if ((bool)mScrollSnap)
			{
				mScrollSnap.SetCenterIndex(1);
			}
			mImageToggle.onValueChanged.RemoveAllListeners();
			mImageToggle.isOn = false;
			mImageToggle.onValueChanged.AddListener(OnToggleImage);
			mVideoToggle.onValueChanged.RemoveAllListeners();
			mVideoToggle.isOn = true;
			mVideoToggle.onValueChanged.AddListener(OnToggleVideo);
			mEventToggle.onValueChanged.RemoveAllListeners();
			mEventToggle.isOn = false;
			mEventToggle.onValueChanged.AddListener(OnToggleEventVideo);
		}
		else if (type == RawFile.FileType.TYPE_DYNAMIC)
		{
			if ((bool)mScrollSnap)
			{
				mScrollSnap.SetCenterIndex(2);
			}
			mImageToggle.onValueChanged.RemoveAllListeners();
			mImageToggle.isOn = false;
			mImageToggle.onValueChanged.AddListener(OnToggleImage);
			mVideoToggle.onValueChanged.RemoveAllListeners();
			mVideoToggle.isOn = false;
			mVideoToggle.onValueChanged.AddListener(OnToggleVideo);
			mEventToggle.onValueChanged.RemoveAllListeners();
			mEventToggle.isOn = true;
			mEventToggle.onValueChanged.AddListener(OnToggleEventVideo);
		}
	}

	public override void FillFileView()
	{
		base.FillFileView();
		// Event files are fetched from the remote location grouped by creation day, then
		// SetFileType resyncs toggles and pager to the type held before the fill.
		HashMap<string, System.Collections.Generic.List<RawFile>> filesDicByCreateDay = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFilesDicByCreateDay(RawFile.LocationFlags.Remote, RawFile.FileType.TYPE_DYNAMIC);
		mEventListView.FillFileView(filesDicByCreateDay);
		SetFileType(m_CurrentFileType);
	}

	public override void DeleteUpdateView(RawFile file)
	{
		base.DeleteUpdateView(file);
		if (m_CurrentFileType == RawFile.FileType.TYPE_DYNAMIC)
		{
			mEventListView.DeleteUpdateView(file);
		}
	}

	protected override PIFileListView GetCurrentListViewByFileType()
	{
		PIFileListView currentListView = base.GetCurrentListViewByFileType();
		if (currentListView == null && m_CurrentFileType == RawFile.FileType.TYPE_DYNAMIC)
		{
			return mEventListView;
		}
		return currentListView;
	}

	public override void SetFileSelectAll()
	{
		base.SetFileSelectAll();
		if (m_CurrentFileType == RawFile.FileType.TYPE_DYNAMIC)
		{
			mEventListView.SetFileSelectAll();
		}
	}

	public override System.Collections.Generic.List<RawFile> GetSelectList()
	{
		System.Collections.Generic.List<RawFile> selectList = base.GetSelectList();
		// Event selections are appended whatever type is current, so the result can mix files from
		// several pages.
		System.Collections.Generic.List<RawFile> selectFiles = mEventListView.GetSelectFiles(RawFile.LocationFlags.Remote, RawFile.FileType.TYPE_DYNAMIC);
		selectList.AddRange(selectFiles);
		return selectList;
	}

	/// <summary>
	/// Looks the file up by name in the image, video and event lists in that order and updates only
	/// the first match; a file found in none is ignored.
	/// </summary>
	public override void UpdateItem(RawFile file, EFileOperationType operationtype, float progress)
	{
		PIFileItemView itemView = mImageListView.GetItemView(file.getName());
		if (itemView != null)
		{
			itemView.UpdateView(operationtype, file, progress);
		}
		else
		{
			itemView = mVideoListView.GetItemView(file.getName());
			if (itemView != null)
			{
				itemView.UpdateView(operationtype, file, progress);
			}
			else
			{
				itemView = mEventListView.GetItemView(file.getName());
				if (itemView != null)
				{
					itemView.UpdateView(operationtype, file, progress);
				}
			}
		}
	}

	public override void UpdateOperationType(EFileOperationType operationtype)
	{
		base.UpdateOperationType(operationtype);
		mEventListView.UpdateOperationType(operationtype);
	}

	private void OnToggleEventVideo(bool b)
	{
		// Only switching on changes the type; switching off is ignored.
		if (b)
		{
			m_CurrentFileType = RawFile.FileType.TYPE_DYNAMIC;
			SetFileType(m_CurrentFileType);
		}
	}

	/// <summary>
	/// Maps the page centered by the pager back to its type; objects other than the three page
	/// layouts are ignored.
	/// </summary>
	protected override void OnSnapOver(GameObject centerObj, int index)
	{
		if (centerObj == mImageFileLayoutElement.gameObject)
		{
			SetFileType(RawFile.FileType.TYPE_PHOTO);
		}
		else if (centerObj == mVideoFileLayoutElement.gameObject)
		{
			SetFileType(RawFile.FileType.TYPE_VIDEO);
		}
		else if (centerObj == mEventFileLayoutElement.gameObject)
		{
			SetFileType(RawFile.FileType.TYPE_DYNAMIC);
		}
	}

	public override void LockToggle(bool b)
	{
		base.LockToggle(b);
		// Locking disables the event toggle so the user cannot switch to the event page.
		mEventToggle.enabled = !b;
	}

	/// <summary>
	/// Returns null for any type other than photo, video or dynamic.
	/// </summary>
	public override PIFileItemView GetItemView(RawFile file)
	{
		if (m_CurrentFileType == RawFile.FileType.TYPE_PHOTO)
		{
			return mImageListView.GetItemView(file.getName());
		}
		if (m_CurrentFileType == RawFile.FileType.TYPE_VIDEO)
		{
			return mVideoListView.GetItemView(file.getName());
		}
		if (m_CurrentFileType == RawFile.FileType.TYPE_DYNAMIC)
		{
			return mEventListView.GetItemView(file.getName());
		}
		return null;
	}

	public override void Clear()
	{
		base.Clear();
		mEventListView.Clear();
	}
}
