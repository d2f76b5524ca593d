/*
 * Wraps a PIFileListView for the local photo and video list and passes fill, delete, select,
 * update and clear calls through to it. It also keeps the controller's edit view hidden whenever
 * the list is enabled or disabled.
 */
using CoreFramework;
using HardwareInterface;
using System.Collections.Generic;
using UnityEngine;

public class RALSADEXFileListView : UIView
{
	public PIFileListView mFileListView;
	[HideInInspector]
	public bool mDownloadDirty = false;
	RawFile.FileType m_CurrentFileType = RawFile.FileType.TYPE_PHOTO;
      

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
       
		this.ControllerInstance<RALSADEXFileSystemController>().ShowHideEditView(false);
		// mDownloadDirty is set by SetDownloadDirty and cleared only here; no refill is done on
		// enable.
		if (mDownloadDirty)
		{
			mDownloadDirty = false;
		}
	}

	protected override void OnDisable()
	{
		this.ControllerInstance<RALSADEXFileSystemController>().ShowHideEditView(false);
		base.OnDisable();
	}


	public void FillFileView()
	{
		// Asks the local device service for local files flagged as photo or video, with the two
		// type flags combined bitwise.
		var dival = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFilesDicByCreateDay(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_PHOTO | RawFile.FileType.TYPE_VIDEO);
		mFileListView.FillFileView(dival);
	}


	public void DeleteUpdateView(RawFile file)
	{
		mFileListView.DeleteUpdateView(file);
	}

	public void SetFileSelectAll()
	{
		mFileListView.SetFileSelectAll();
	}

	public List<RawFile> GetSelectList()
	{
		List<RawFile> _photolist = mFileListView.GetSelectFiles(RawFile.LocationFlags.Local,
		                                                        RawFile.FileType.TYPE_PHOTO | RawFile.FileType.TYPE_VIDEO);

		// Copies into a new list, so callers can change the result without changing the list
		// GetSelectFiles returned.
		List<RawFile> _list = new List<RawFile>();
		_list.AddRange(_photolist);

		return _list;
	}





	public void UpdateItem(RawFile file, EFileOperationType operationtype, float progress)
	{
		// Items are looked up by file name; when none exists the update is dropped.
		PIFileItemView item = mFileListView.GetItemView(file.getName());
		if (item != null)
		{
			item.UpdateView(operationtype, file, progress);
		}
	}

	public void UpdateOperationType(EFileOperationType operationtype)
	{
		mFileListView.UpdateOperationType(operationtype);
	}

	public void SetDownloadDirty()
	{
		mDownloadDirty = true;
	}

	public PIFileItemView GetItemView(RawFile file)
	{
		return mFileListView.GetItemView(file.getName());
	}

	public void Clear()
	{
		mFileListView.Clear();
	}


}
