/*
 * Wraps a PIFileListView for the local video list and forwards fill, delete, selection and
 * per-item progress calls to it. The contents come from the local device service, grouped by
 * creation day and filtered to local video files. RZFileSystemView sets a download-dirty flag when
 * it is disabled. The next OnEnable then refills the list and clears the flag. Both enabling and
 * disabling ask the controller to close edit mode.
 */
using System.Collections.Generic;
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;

public class RZFileListView : CoreFramework.UIView
{
    public PIFileListView mFileListView;
    //tell who to dirty for download finish
    [HideInInspector]
    public bool mDownloadDirty;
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
        ControllerInstance<RZFileSystemController>().ShowHideEditView(false);
        // Refills only when the list was marked stale, so re-enabling an unchanged list skips the
        // reload.
        if (mDownloadDirty)
        {
            FillFileView();
            mDownloadDirty = false;
        }
    }
    protected override void OnDisable()
    {
        ControllerInstance<RZFileSystemController>().ShowHideEditView(false);
        base.OnDisable();
    }
    
    //update
    public void FillFileView()
    {
        HashMap<string, List<RawFile>> fileList = null;
        fileList = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFilesDicByCreateDay(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_VIDEO);
        mFileListView.FillFileView(fileList);
    }

    public void DeleteUpdateView(RawFile file)
    {
        mFileListView.DeleteUpdateView(file);
    }

    // for edit panel
    public void SetFileSelectAll()
    {
        mFileListView.SetFileSelectAll();
    }
    public List<RawFile> GetSelectList()
    {
        // Copies the selection into a new list. Callers such as the delete confirmation can then
        // keep it while the view's own selection changes or rows are removed.
        List<RawFile> selectlist = mFileListView.GetSelectFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_VIDEO);
        List<RawFile> list = new List<RawFile>();
        list.AddRange(selectlist);
        return list;
    }

    public void UpdateItem(RawFile file, EFileOperationType operationtype, float progress)
    {
        // Items are looked up by file name. A file with no item view is ignored.
        PIFileItemView itemView = mFileListView.GetItemView(file.getName());
        if (itemView != null)
        {
            itemView.UpdateView(operationtype, file, progress);
            return;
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
