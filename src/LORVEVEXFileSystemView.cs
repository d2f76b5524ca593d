/*
 * A file browser screen that switches between local and device file lists through a dropdown, plus
 * a toggle for edit mode. On enable it forces portrait, subscribes to empty-list and offline
 * messages, and restricts itself to local files when the manager is offline. On disable it clears
 * both lists and flags the cached UI state so both lists are updated on the next visit. Edit mode
 * shows the edit panel, forces the delete operation, hides the switch bar and locks paging.
 * Programmatic toggle changes detach the listener first, so they do not re-enter
 * OnToggleFileSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using HardwareInterface;

#pragma warning disable 0618

public class LORVEVEXFileSystemView : PIFileSystemView {
    protected override void Awake() {
        base.Awake();

        // Passing true includes inactive children, so both list views are found even while hidden.
        mLocalFileListView = gameObject.GetComponentInChildren<PILocalFileListView>(true);
        mRemoteFileListView = gameObject.GetComponentInChildren<PIRemoteFileListView>(true);
    }

    protected override void Start() {
        base.Start();

        // These UI listeners are paired with OnDestroy, while the message listeners are paired
        // with OnEnable and OnDisable.
        mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        _LocationDropdown._onDropDownValueChanged.AddListener(OnToggleFileLocationChange);

        mFileEditView.Hide();
        mToggleFileEdit.gameObject.SetActive(true);

        //默认
        OnToggleFileLocationChange(0);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        mToggleFileEdit.onValueChanged.RemoveAllListeners();
        _LocationDropdown._onDropDownValueChanged.RemoveAllListeners();
    }

    protected override void OnEnable() {
        base.OnEnable();

        Screen.orientation = ScreenOrientation.Portrait;

        CoreFramework.Message.AddListener<V2V_FileList_Empty>(this.OnFileListEmpty);
        CoreFramework.Message.AddListener<V2V_CheckFileList_Empty>(this.OnCheckFileListEmpty);
        CoreFramework.Message.AddListener<N2C_OfflineError>(this.OnOffline);

        ShowHideEditView(false);

        // When offline, the dropdown is disabled and the controller is moved to local files.
        if (MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline()) {
            this.SetLocalModelOnly(false);
        } else {
            this.SetLocalModelOnly(true);
        }
    }

    protected override void OnDisable() {
        base.OnDisable();

        ShowHideEditView(false);

        // Marking both lists download-dirty, clearing them and setting both cache flags means the
        // next visit rebuilds the lists rather than showing stale entries.
        mRemoteFileListView.SetDownloadDirty();
        mLocalFileListView.SetDownloadDirty();

        mRemoteFileListView.Clear();
        mLocalFileListView.Clear();
        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView = true;
        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsLocalUpdateFileView = true;

        CoreFramework.Message.RemoveListener<V2V_FileList_Empty>(this.OnFileListEmpty);
        CoreFramework.Message.RemoveListener<V2V_CheckFileList_Empty>(this.OnCheckFileListEmpty);
        CoreFramework.Message.RemoveListener<N2C_OfflineError>(this.OnOffline);
    }

    //用户选择View还是Dropdown，只能二选一；
    public void SetLocation(EFileOperationLocation loc) {
        // Updates the dropdown value and shows the matching list view directly, without going
        // through the controller. Locations other than these two do nothing.
        if (loc == EFileOperationLocation.FOL_LOCALE) {
            _LocationDropdown.SetValue(0);
            this.ShowOneView<PILocalFileListView>();
        } else if (loc == EFileOperationLocation.FOL_DEVICE) {
            _LocationDropdown.SetValue(1);
            this.ShowOneView<PIRemoteFileListView>();
        }
    }

    void OnToggleFileLocationChange(int v) {
        // Maps dropdown index 0 to local and 1 to device through the controller; other indices are
        // ignored.
        if (v == 0) {
            this.ControllerInstance<PIFileSystemController>().ChangeFileLocation(EFileOperationLocation.FOL_LOCALE);
        } else if (v == 1) {
            this.ControllerInstance<PIFileSystemController>().ChangeFileLocation(EFileOperationLocation.FOL_DEVICE);
        }
    }

    void OnToggleFileSelect(bool b) {
        this.ShowHideEditView(b);
    }

    public virtual void ShowHideEditView(bool b) {
        if (b) {
            mFileEditView.Show();
            CoreFramework.Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);

            //强制改回Delete的状态
            this.ControllerInstance<PIFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_DEL);

            // Detaching before setting isOn stops the assignment from calling OnToggleFileSelect,
            // which would re-enter this method.
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = true;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        } else {
            mFileEditView.Hide();
            CoreFramework.Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);

            this.ControllerInstance<PIFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_NONE);


            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = false;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        }
    }

    //更新删除之后View
    public void DeleteFileUpdateView(HardwareInterface.RawFile file, EFileOperationLocation loc) {
        // Only the list matching loc is updated. The bare object checks rely on Unity's null test
        // for destroyed components.
        if (mRemoteFileListView && loc == EFileOperationLocation.FOL_DEVICE) {
            mRemoteFileListView.DeleteUpdateView(file);
        }

        if (mLocalFileListView && loc == EFileOperationLocation.FOL_LOCALE) {
            mLocalFileListView.DeleteUpdateView(file);
        }
    }

    public void FillFileView(EFileOperationLocation loc) {
        if (loc == EFileOperationLocation.FOL_DEVICE) {
            if (mRemoteFileListView) { mRemoteFileListView.FillFileView(); }
        } else if (loc == EFileOperationLocation.FOL_LOCALE) {
            if (mLocalFileListView) { mLocalFileListView.FillFileView(); }
        }
    }

    public void UpdateOperationType(EFileOperationLocation loc, EFileOperationType operationtype) {
        if (loc == EFileOperationLocation.FOL_DEVICE) {
            if (mRemoteFileListView) { mRemoteFileListView.UpdateOperationType(operationtype); }
        } else if (loc == EFileOperationLocation.FOL_LOCALE) {
            if (mLocalFileListView) { mLocalFileListView.UpdateOperationType(operationtype); }
        }

        // FOT_DEL sets the toggle on and locks paging, and FOT_NONE sets it off and unlocks. Other
        // operation types leave both unchanged.
        if (operationtype == EFileOperationType.FOT_NONE) {
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = false;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);

            this.SetHorizontalLock(false);
        } else if (operationtype == EFileOperationType.FOT_DEL) {
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = true;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);

            this.SetHorizontalLock(true);
        }
    }

    protected void SetLocalModelOnly(bool b) {
        // Passing true disables the dropdown and forces the local location. Passing false only
        // re-enables the dropdown and leaves the current location as it is.
        if (b) {
            _LocationDropdown.SetEnable(false);
            this.ControllerInstance<PIFileSystemController>().ChangeFileLocation(EFileOperationLocation.FOL_LOCALE);
        } else {
            _LocationDropdown.SetEnable(true);
        }
    }

    void SetHorizontalLock(bool b) {
        ScrollSnap[] scrolls = gameObject.GetComponentsInChildren<ScrollSnap>(true);
        foreach (ScrollSnap scr in scrolls) {
            // Disabling each ScrollSnap's ScrollRect stops horizontal paging while editing.
            // Inactive children are included in the search.
            scr.GetComponent<ScrollRect>().enabled = !b;
        }

        //因为在进入ListView时，已经改变了文件的操作模式，所有非当前的操作模式，都应该将那个通知过去，以正确的恢复；
        //此状态只存在于这个状态期间，FileSystemView的改变，并不会影响List的操作模式。
        if (mLocalFileListView) { this.mLocalFileListView.LockToggle(b); }
        if (mRemoteFileListView) { this.mRemoteFileListView.LockToggle(b); }
    }

    //ListEmpty后，再Show
    protected virtual void OnCheckFileListEmpty(V2V_CheckFileList_Empty msg) {
        // Only the video and image lists of the controller's current location are rechecked.
        if (this.ControllerInstance<PIFileSystemController>().mFileOperationLocation == EFileOperationLocation.FOL_LOCALE) {
            mLocalFileListView.mVideoListView.CheckEmpty();
            mLocalFileListView.mImageListView.CheckEmpty();
        } else if (this.ControllerInstance<PIFileSystemController>().mFileOperationLocation == EFileOperationLocation.FOL_DEVICE) {
            mRemoteFileListView.mVideoListView.CheckEmpty();
            mRemoteFileListView.mImageListView.CheckEmpty();
        }
    }

    //主要是控制FileEdit的Toggle
    protected override void OnFileListEmpty(V2V_FileList_Empty msg) {
        // Reacts only when the sender is the list for the type currently shown at the current
        // location. It then leaves edit mode and hides the edit toggle if msg._b is true, or shows
        // it if false.
        if (this.ControllerInstance<PIFileSystemController>().mFileOperationLocation == EFileOperationLocation.FOL_LOCALE) {
            if (msg._Sender == mLocalFileListView.mImageListView && mLocalFileListView.GetCurrentType() == HardwareInterface.RawFile.FileType.TYPE_PHOTO) {
                this.ShowHideEditView(false);
                mToggleFileEdit.gameObject.SetActive(!msg._b);
            } else if (msg._Sender == mLocalFileListView.mVideoListView && mLocalFileListView.GetCurrentType() == HardwareInterface.RawFile.FileType.TYPE_VIDEO) {
                this.ShowHideEditView(false);
                mToggleFileEdit.gameObject.SetActive(!msg._b);
            }
        } else if (this.ControllerInstance<PIFileSystemController>().mFileOperationLocation == EFileOperationLocation.FOL_DEVICE) {
            if (msg._Sender == mRemoteFileListView.mImageListView && mRemoteFileListView.GetCurrentType() == HardwareInterface.RawFile.FileType.TYPE_PHOTO) {
                this.ShowHideEditView(false);
                mToggleFileEdit.gameObject.SetActive(!msg._b);
            } else if (msg._Sender == mRemoteFileListView.mVideoListView && mRemoteFileListView.GetCurrentType() == HardwareInterface.RawFile.FileType.TYPE_VIDEO) {
                this.ShowHideEditView(false);
                mToggleFileEdit.gameObject.SetActive(!msg._b);
            }
        }
    }

    private void OnOffline(N2C_OfflineError msg) {
        // SetLocation switches the dropdown and view directly, and SetLocalModelOnly then disables
        // the dropdown and moves the controller to local.
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);

        SetLocation(EFileOperationLocation.FOL_LOCALE);
        SetLocalModelOnly(true);
    }
}
