/*
 * Runs a file browser screen that shows files from a connected device and from local storage,
 * opens a tapped file in a player, and deletes selected files. OnEnable subscribes to response
 * messages and then requests both file lists, and each response refills the matching list in
 * PIFileSystemView. mFileOperationLocation picks which list an action works on, and
 * mFileOperationType picks what a tap does. Remote deletion runs in a coroutine that sends one
 * request at a time and waits on _FileDoingDelete until OnRemoteFileDeleteCallback dequeues the
 * file on success or clears the queue on failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HardwareInterface;
using CoreFramework;

public class PIFileSystemController : CoreFramework.Controller
{
    /// <summary>
    /// Chooses the list (device or local) that DoOperation, OnSelectAll, DoFileItemOperation and
    /// DeleteFileUpdateView work on. ChangeFileLocation sets it and updates the view together.
    /// </summary>
    [HideInInspector] public EFileOperationLocation       mFileOperationLocation;
    /// <summary>
    /// With FOT_NONE a tap opens the player. With FOT_DEL a tap toggles selection and DoOperation
    /// deletes the selected files.
    /// </summary>
    [HideInInspector] public EFileOperationType           mFileOperationType;

    /// <summary>
    /// The coroutine and the delete callback share this queue as a handshake. DeleteFilesBatch
    /// enqueues one file and waits until the queue is empty before it sends the next request, so
    /// the queue holds at most the one file in flight.
    /// </summary>
    protected Queue<RawFile>                     _FileDoingDelete = new Queue<RawFile>();

    protected override void Start()
    {
        HardwareInterfaceManager hardwareIns = MonoSingleton<HardwareInterfaceManager>.Instance;
        hardwareIns.GetLocalDeviceService().CheckLocalFiles();
    }

    /// <summary>
    /// Every listener added here is removed in OnDisable. If a pair is left out, a handler keeps
    /// running while the screen is inactive, or it is added twice on the next enable.
    /// </summary>
    protected override void OnEnable()
    {
        HardwareInterfaceManager hardwareIns = MonoSingleton<HardwareInterfaceManager>.Instance;
        hardwareIns.GetRemoteDeviceService().SetDefaultPortraitOrientation();      

        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);

        Message.AddListener<N_Broadcast_GetLocalFiles>(OnLocalGetFiles);
        Message.AddListener<RSP_GET_FILE_LIST_CMD>(OnRemoteGetFiles);
        Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.AddListener<RSP_CHECK_TF_CARD_CMD>(OnCheckTFCard);
        Message.AddListener<RSP_REQUEST_FILE_CMD>(OnDownloadCallback);
        Message.AddListener<N_Broadcast_DeleteRemoteFile>(OnRemoteFileDeleteCallback);

        // The list requests are made only after the listeners are registered, so the responses
        // cannot arrive before their handlers exist.
        hardwareIns.GetLocalDeviceService().CheckLocalFiles();
        StartUpdateRomoteFile();

        // The thumbnail process is reset on enable and on disable, so each visit starts from a
        // fresh state.
        hardwareIns.GetRemoteDeviceService().ResetThumbnailProcess();

        AppMain appMain = MonoSingleton<AppMain>.Instance;
        appMain.ClearOnBackStack();
    }

    protected override void OnDisable()
    {
        Message.RemoveListener<N_Broadcast_GetLocalFiles>(OnLocalGetFiles);
        Message.RemoveListener<RSP_GET_FILE_LIST_CMD>(OnRemoteGetFiles);
        Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.RemoveListener<RSP_CHECK_TF_CARD_CMD>(OnCheckTFCard);
        Message.RemoveListener<RSP_REQUEST_FILE_CMD>(OnDownloadCallback);
        Message.RemoveListener<N_Broadcast_DeleteRemoteFile>(OnRemoteFileDeleteCallback);

        HardwareInterfaceManager hardwareIns = MonoSingleton<HardwareInterfaceManager>.Instance;
        // Listeners are removed before the thumbnail reset, so no response handler can touch the
        // view while the screen is closing.
        hardwareIns.GetRemoteDeviceService().ResetThumbnailProcess();
    }

    public void ChangeFileLocation(EFileOperationLocation loc)
    {
        this.mFileOperationLocation = loc;
        this.ViewInstance<PIFileSystemView>().SetLocation(this.mFileOperationLocation);
    }

    /// <summary>
    /// The view gets the current location along with the type, so it always redraws the controls
    /// for the list that is showing.
    /// </summary>
    public virtual void ChangeFileOperationType(EFileOperationType type)
    {      
        this.mFileOperationType = type;
        this.ViewInstance<PIFileSystemView>().UpdateOperationType(this.mFileOperationLocation, type);
    }

    /// <summary>
    /// When the device is offline this does nothing. The answers to these requests arrive as
    /// RSP_GET_FILE_LIST_CMD and RSP_CHECK_TF_CARD_CMD, and OnConnectDevice calls this again after
    /// a successful connection.
    /// </summary>
    public virtual void StartUpdateRomoteFile()
    {
        HardwareInterfaceManager hardwareIns = MonoSingleton<HardwareInterfaceManager>.Instance;
        if (hardwareIns.IsOnline())
        {
            hardwareIns.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
            hardwareIns.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
        }    
    }

    /// <summary>
    /// Acts only in FOT_DEL mode. If files are selected, a confirm dialog either deletes them and
    /// leaves delete mode, or keeps the user in delete mode with the edit view shown again. If
    /// nothing is selected, a prompt's OK button also returns to delete mode.
    /// </summary>
    public virtual void DoOperation()
    {
        if (mFileOperationType == EFileOperationType.FOT_DEL)
        {
            string pleaseconfirmstr = Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete");
            if (this.mFileOperationLocation == EFileOperationLocation.FOL_DEVICE)
            {
                // The closure below deletes the list read here, when the dialog opens, not the
                // selection at the moment the user confirms.
                List<RawFile> allfileList = this.ViewInstance<PIFileSystemView>().mRemoteFileListView.GetSelectList();
                if (allfileList.Count > 0)
                {
                    PIConfirmMessageViewManager.Instance.Show(pleaseconfirmstr, 
                        new PIConfirmMessageView.OK(() => {

					        // This only starts the coroutine, so the next lines hide the edit view
					        // and reset the mode while the remote deletes are still running.
					        DeleteSelectedRemoteFiles(allfileList);

					        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView = false;
					        ShowHideEditView(false);
					        ChangeFileOperationType(EFileOperationType.FOT_NONE);
				        }), 
                        new PIConfirmMessageView.OK(()=>{

					        // The second callback keeps delete mode and reshows the edit view, so
					        // the user can change the selection.
					        this.ChangeFileOperationType(EFileOperationType.FOT_DEL);
					        this.ViewInstance<PIFileSystemView>().mFileEditView.Show();

                        }), -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
                }
                else
                {
                    string nofile = Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_select_file");
                    PIConfirmMessageViewManager.Instance.Show( nofile, 
                        // 确认按钮
                        new PIConfirmMessageView.OK(()=>{

					        this.ChangeFileOperationType(EFileOperationType.FOT_DEL);
					        this.ViewInstance<PIFileSystemView>().mFileEditView.Show();
				        }), null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
                }

            }
            else if (this.mFileOperationLocation == EFileOperationLocation.FOL_LOCALE)
            {
                List<RawFile> allfileList = this.ViewInstance<PIFileSystemView>().mLocalFileListView.GetSelectList();
                if (allfileList.Count > 0)
                {
                    PIConfirmMessageViewManager.Instance.Show(pleaseconfirmstr,
                        new PIConfirmMessageView.OK(()=>{

                        // Local deletion is synchronous, so the files are already gone before the
                        // view flags and mode below are reset.
                        DeleteSelectedLocalFiles(allfileList);

                        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsLocalUpdateFileView = false;
                        ShowHideEditView(false);
                        ChangeFileOperationType(EFileOperationType.FOT_NONE);
                        }), 
                        new PIConfirmMessageView.OK(()=>{

                        this.ChangeFileOperationType(EFileOperationType.FOT_DEL);
                        this.ViewInstance<PIFileSystemView>().mFileEditView.Show();

                        }), -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

                }
                else
                {
                    string nofile = Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_select_file");
                    PIConfirmMessageViewManager.Instance.Show( nofile, 
                        // 确认按钮
						new PIConfirmMessageView.OK(()=>{

                        this.ChangeFileOperationType(EFileOperationType.FOT_DEL);
                        this.ViewInstance<PIFileSystemView>().mFileEditView.Show();
                        }
						), null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
                }
            }
        }
    }

    public virtual void CancelOperation()
    {
        ChangeFileOperationType(EFileOperationType.FOT_NONE);
    }

    public virtual void OnSelectAll()
    {
        if (this.mFileOperationLocation == EFileOperationLocation.FOL_DEVICE)
        {
            this.ViewInstance<PIFileSystemView>().mRemoteFileListView.SetFileSelectAll();
        }
        else if (this.mFileOperationLocation == EFileOperationLocation.FOL_LOCALE)
        {
            this.ViewInstance<PIFileSystemView>().mLocalFileListView.SetFileSelectAll();
        }
    }

    /// <summary>
    /// In FOT_NONE mode this sends the player every file of the tapped file's type at the current
    /// location, plus the tapped file's index in that list, so the player can start at that file
    /// and move through its neighbours. In FOT_DEL mode it flips the item's selection instead.
    /// </summary>
    public virtual void DoFileItemOperation(RawFile file)
    {
        if (this.mFileOperationType == EFileOperationType.FOT_NONE)
        {
			C2C_Show_Player msg = new C2C_Show_Player ();
            if (this.mFileOperationLocation == EFileOperationLocation.FOL_DEVICE)
            {
                List<RawFile> rfl = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFiles(RawFile.LocationFlags.Remote, file.getType());
                int fileindex = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFileIndexInList(rfl, file);

				msg._Files = rfl;
				msg._StartIndex= fileindex;
				msg._Loc = RawFile.LocationFlags.Remote;
            }
            else if (this.mFileOperationLocation == EFileOperationLocation.FOL_LOCALE)
            {
                List<RawFile> rfl = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFiles(RawFile.LocationFlags.Local, file.getType());
                int fileindex = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFileIndexInList(rfl, file);

				msg._Files = rfl;
				msg._StartIndex= fileindex;
				msg._Loc = RawFile.LocationFlags.Local;
            }
			CoreFramework.Message.Send<C2C_Show_Player> (msg);

        }
        else if (this.mFileOperationType == EFileOperationType.FOT_DEL)
        {
            // If the file has no item view in the list, the tap is ignored.
            if (this.mFileOperationLocation == EFileOperationLocation.FOL_DEVICE)
            {
                PIFileItemView fileitemUI = this.ViewInstance<PIFileSystemView>().mRemoteFileListView.GetItemView(file);
                if (null != fileitemUI)
                    fileitemUI.SetSelected(!fileitemUI.IsSelected());
            }
            else if (this.mFileOperationLocation == EFileOperationLocation.FOL_LOCALE)
            {
                PIFileItemView fileitemUI = this.ViewInstance<PIFileSystemView>().mLocalFileListView.GetItemView(file);
                if (null != fileitemUI)
                    fileitemUI.SetSelected(!fileitemUI.IsSelected());
            }
        }
    }

    public void DeleteSelectedRemoteFiles(List<RawFile> selectList)
    {
        StartCoroutine(this.DeleteFilesBatch(selectList));
    }

    /// <summary>
    /// Every file is deleted first, then the completion toast is shown, then each file is removed
    /// from the view. Unlike the remote path, there is no per-file progress.
    /// </summary>
    protected virtual void DeleteSelectedLocalFiles(List<RawFile> selectList)
    {
        DeleteLocalFiles(selectList);
		PIToastView.Instance.Show (Singleton<LocalizationConfig>.Instance.GetStringByName ("file_warning_delete_complete"));
        foreach (RawFile f in selectList)
        {
            DeleteFileUpdateView(f);
        }
    }

    public virtual void ShowHideEditView(bool b)
    {
        this.ViewInstance<PIFileSystemView>().ShowHideEditView(b);
    }
        
    protected virtual void DeleteLocalFiles(List<RawFile> files)
    {
        int count = files.Count;
        Debug.Log("handleDeleteFiles() size = " + count);
        for (int i = 0; i < count; i++)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.DeleteFile(files[i], RawFile.LocationFlags.Local);
        }

    }

    /// <summary>
    /// The view update goes to the list that mFileOperationLocation names when this runs, not the
    /// location that was active when the delete started.
    /// </summary>
    protected virtual void DeleteFileUpdateView(RawFile file)
    {
        this.ViewInstance<PIFileSystemView>().DeleteFileUpdateView(file, this.mFileOperationLocation);
    }

    /// <summary>
    /// Maps each download state to a progress value for the remote item: 0 when the download is
    /// finished or stopped, 0.01 while waiting to start, and the reported fraction during transfer.
    /// Any other state shows a toast. In every case the local list is then marked dirty, so
    /// downloaded files show up there.
    /// </summary>
    private void OnDownloadCallback(RSP_REQUEST_FILE_CMD msg)
    {
        if (msg._State == RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_SUCCESS_ALL)
        {
            this.ViewInstance<PIFileSystemView>().mRemoteFileListView.UpdateItem(msg._File, this.mFileOperationType, 0.00f);
        }
        else if (msg._State == RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_STOP)
        {
			// A stopped download also sends the downloading message with true and clears the
			// cached remote-downloading flag.
			Bool_Base_Msg.Send<C2C_DownlodingFile> (true);

			MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsRemoteDownloading = false;
            this.ViewInstance<PIFileSystemView>().mRemoteFileListView.UpdateItem(msg._File, this.mFileOperationType, 0.00f);
        }
        else if (msg._State == RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_WAITING_START)
        {
            // A small value above zero, unlike the 0 used when the download is finished or
            // stopped.
            this.ViewInstance<PIFileSystemView>().mRemoteFileListView.UpdateItem(msg._File, this.mFileOperationType, 0.01f);
        }
        else if (msg._State == RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_PROGRESS)
        {
            this.ViewInstance<PIFileSystemView>().mRemoteFileListView.UpdateItem(msg._File, this.mFileOperationType, msg._Progress);
        }
        else
        {
            PIToastView.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_downloading"));
        }

        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsLocalUpdateFileView = true;
        this.ViewInstance<PIFileSystemView>().mLocalFileListView.SetDownloadDirty();
    }

    protected virtual void OnConnectDevice(RSP_CONNECT_DEVICE_CMD msg)
    {
        if (msg._State == RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            PIToastView.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("connect_connection_succeeded"));

            // A successful connection requests the remote file list and card check again, so the
            // device list fills without reopening the screen.
            StartUpdateRomoteFile();
        }
        else
        {
            PIToastView.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("connect_connection_failed"));
        }
    }

    protected virtual void OnRemoteGetFiles(RSP_GET_FILE_LIST_CMD msg)
    {
        this.ViewInstance<PIFileSystemView>().FillFileView(EFileOperationLocation.FOL_DEVICE);
    }

    /// <summary>
    /// Subscribed but empty here, so subclasses can override it to react to the card check.
    /// </summary>
    protected virtual void OnCheckTFCard(RSP_CHECK_TF_CARD_CMD msg)
    {
    }

    protected virtual void OnLocalGetFiles(N_Broadcast_GetLocalFiles msg)
    {
        this.ViewInstance<PIFileSystemView>().FillFileView(EFileOperationLocation.FOL_LOCALE);
    }

    /// <summary>
    /// Shows a progress dialog, then for each file sends a remote delete request and yields every
    /// frame until the callback empties the queue. It then rewrites the dialog with the count and
    /// removes the file from the view, and finishes with a toast and closes the dialog.
    /// </summary>
    protected IEnumerator DeleteFilesBatch(List<RawFile> files)
    {
        // Leftover entries from an earlier batch would keep the wait loop below from ever seeing
        // an empty queue.
        _FileDoingDelete.Clear();
        //“正在删除，请稍后”
        PIConfirmMessageViewManager.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_process"), null, null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
        int deletedCount = 0;
        foreach (RawFile file in files)
        {
            _FileDoingDelete.Enqueue(file);
            
            MonoSingleton<HardwareInterfaceManager>.Instance.DeleteFile(file, RawFile.LocationFlags.Remote);

            // A failure reply clears the queue as well, which also ends this wait, and the loop
            // moves on to the next file.
            while (_FileDoingDelete.Count > 0)
                yield return 0;

            // deletedCount is counted before the increment, so for 3 files the dialog reads 0/3, 1/3, 2/3
            // and never 3/3.
            string msg = string.Format(Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_process") + ":{0:D}/{1:D}", deletedCount, files.Count);
            // The dialog is closed and reopened because a new message is shown by calling Show
            // again.
            PIConfirmMessageViewManager.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            PIConfirmMessageViewManager.Instance.Show(msg, null, null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

            deletedCount++;
            // The item leaves the view only after the device has answered for this file.
            DeleteFileUpdateView(file);
        }
        //“删除完成”
		PIToastView.Instance.Show (Singleton<LocalizationConfig>.Instance.GetStringByName ("file_warning_delete_complete"));
        PIConfirmMessageViewManager.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        yield break;
    }

    /// <summary>
    /// A success reply dequeues the pending file, which releases the coroutine's wait. A failure
    /// reply empties the queue and closes the progress dialog.
    /// </summary>
    protected virtual void OnRemoteFileDeleteCallback(N_Broadcast_DeleteRemoteFile msg)
    {
        if (msg._Success)
        {
            if (_FileDoingDelete.Count > 0)
            {
                _FileDoingDelete.Dequeue();
            }
        }
        else
        {
            _FileDoingDelete.Clear();
            PIConfirmMessageViewManager.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        }
    }

}
