/*
 * Hosts the local and device file lists and switches between them through a location dropdown,
 * with an edit toggle that turns delete mode on and off. User input goes to the
 * PIFileSystemController through ChangeFileLocation and ChangeFileOperationType. The public
 * methods FillFileView, DeleteFileUpdateView and UpdateOperationType forward work to the list for
 * the given location. While enabled it listens for list-empty and offline messages; going offline
 * closes the waiting dialog and locks the view to the local list.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PIFileSystemView : UIViewSwitchCollection {

    public DropDownControl _LocationDropdown;

    public Toggle mToggleFileEdit;
    public PIFileEditView mFileEditView;
    [HideInInspector]
    public PILocalFileListView mLocalFileListView;
    [HideInInspector]
    public PIRemoteFileListView mRemoteFileListView;

    /// <summary>
    /// Finds both lists among the children, inactive ones included, so they are set before OnEnable
    /// and Start use them.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        mLocalFileListView = gameObject.GetComponentInChildren<PILocalFileListView>(true);
        mRemoteFileListView = gameObject.GetComponentInChildren<PIRemoteFileListView>(true);
    }

    /// <summary>
    /// Dropdown index 0 is the local location and 1 is the device; the closing call selects local
    /// as the starting location.
    /// </summary>
    protected override void Start() {
        base.Start();
        mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        _LocationDropdown._onDropDownValueChanged.AddListener(OnToggleFileLocationChange);
        //default
        mFileEditView.Hide();
        mToggleFileEdit.gameObject.SetActive(true);

        OnToggleFileLocationChange(0);
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        mToggleFileEdit.onValueChanged.RemoveAllListeners();
    }

    /// <summary>
    /// Every enable leaves edit mode and, when the hardware manager reports offline, disables the
    /// dropdown and forces the local location.
    /// </summary>
    protected override void OnEnable() {
        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetDefaultPortraitOrientation();
        Message.AddListener<V2V_FileList_Empty>(OnFileListEmpty);
        Message.AddListener<N2C_OfflineError>(OnOffline);
        ShowHideEditView(false);
        if(MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline()) {
            SetLocalModelOnly(false);
        } else {
            SetLocalModelOnly(true);
        }
    }

    /// <summary>
    /// Calls SetDownloadDirty on both lists and drops the message listeners added in OnEnable.
    /// </summary>
    protected override void OnDisable() {
        ShowHideEditView(false);

        this.mRemoteFileListView.SetDownloadDirty();
        this.mLocalFileListView.SetDownloadDirty();
        Message.RemoveListener<V2V_FileList_Empty>(OnFileListEmpty);
        Message.RemoveListener<N2C_OfflineError>(OnOffline);
    }

    /// <summary>
    /// Keeps the dropdown index in step with the list that is shown; other locations are ignored.
    /// </summary>
    public void SetLocation(EFileOperationLocation loc) {
        if(loc == EFileOperationLocation.FOL_LOCALE) {
            this._LocationDropdown.SetValue(0);
            this.ShowOneView<PILocalFileListView>();
        } else if(loc == EFileOperationLocation.FOL_DEVICE) {
            this._LocationDropdown.SetValue(1);
            this.ShowOneView<PIRemoteFileListView>();
        }
    }

    void OnToggleFileLocationChange(int v) {
        if(v == 0) {
            this.ControllerInstance<PIFileSystemController>().ChangeFileLocation(EFileOperationLocation.FOL_LOCALE);
        } else if(v == 1) {
            this.ControllerInstance<PIFileSystemController>().ChangeFileLocation(EFileOperationLocation.FOL_DEVICE);
        }
    }

    void OnToggleFileSelect(bool b) {
        ShowHideEditView(b);
    }

    /// <summary>
    /// Edit mode means FOT_DEL and hides the switch bar. Listeners are removed before isOn is set
    /// so the change does not call OnToggleFileSelect again; this clears every listener on the
    /// toggle and re-adds only OnToggleFileSelect.
    /// </summary>
    public virtual void ShowHideEditView(bool b) {
        if(b) {
            mFileEditView.Show();
            Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
            this.ControllerInstance<PIFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_DEL);
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = true;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        } else {
            mFileEditView.Hide();
            Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
            this.ControllerInstance<PIFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_NONE);
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = false;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        }
    }

    /// <summary>
    /// Only the list matching loc is updated; the implicit bool checks skip a list that was not
    /// found or has been destroyed.
    /// </summary>
    public void DeleteFileUpdateView(RawFile file, EFileOperationLocation loc) {
        if(mRemoteFileListView && loc == EFileOperationLocation.FOL_DEVICE) {
            this.mRemoteFileListView.DeleteUpdateView(file);
        }
        if(mLocalFileListView && loc == EFileOperationLocation.FOL_LOCALE) {
            this.mLocalFileListView.DeleteUpdateView(file);
        }
    }

    public void FillFileView(EFileOperationLocation loc) {
        if(loc == EFileOperationLocation.FOL_DEVICE) {
            if(mRemoteFileListView) {
                mRemoteFileListView.FillFileView();
            }
        } else if(loc == EFileOperationLocation.FOL_LOCALE) {
            if(mLocalFileListView) {
                mLocalFileListView.FillFileView();
            }
        }
    }

    /// <summary>
    /// After updating the list, syncs the toggle without raising its event and locks paging in
    /// delete mode.
    /// </summary>
    public void UpdateOperationType(EFileOperationLocation loc, EFileOperationType operationtype) {
        if(loc == EFileOperationLocation.FOL_DEVICE) {
            if(mRemoteFileListView) {
                mRemoteFileListView.UpdateOperationType(operationtype);
            }
        } else if(loc == EFileOperationLocation.FOL_LOCALE) {
            if(mLocalFileListView) {
                mLocalFileListView.UpdateOperationType(operationtype);
            }
        }
        if(operationtype == EFileOperationType.FOT_NONE) {
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = false;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
            SetHorizontalLock(false);
        } else if(operationtype == EFileOperationType.FOT_DEL) {
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = true;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
            SetHorizontalLock(true);
        }
    }

    protected void SetLocalModelOnly(bool b) {
        if(b) {
            this._LocationDropdown.SetEnable(false);
            this.ControllerInstance<PIFileSystemController>().ChangeFileLocation(EFileOperationLocation.FOL_LOCALE);
        } else {
            this._LocationDropdown.SetEnable(true);
        }
    }

    /// <summary>
    /// While locked, disables the ScrollRect on each ScrollSnap child and calls LockToggle on both
    /// lists.
    /// </summary>
    void SetHorizontalLock(bool b) {
        ScrollSnap[] list = gameObject.GetComponentsInChildren<ScrollSnap>(true);
        foreach(ScrollSnap scrollrect in list) {
            scrollrect.GetComponent<ScrollRect>().enabled = !b;
        }
        if(mLocalFileListView) {
            mLocalFileListView.LockToggle(b);
        }
        if(mRemoteFileListView) {
            mRemoteFileListView.LockToggle(b);
        }
    }

    /// <summary>
    /// Sent by a list's CheckEmpty: leaves edit mode and hides the edit toggle while the list is
    /// empty.
    /// </summary>
    protected virtual void OnFileListEmpty(V2V_FileList_Empty msg) {
        ShowHideEditView(false);
        mToggleFileEdit.gameObject.SetActive(!msg._b);
    }

    /// <summary>
    /// Switches to the local list before disabling the dropdown.
    /// </summary>
    void OnOffline(N2C_OfflineError msg) {
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
        SetLocation(EFileOperationLocation.FOL_LOCALE);
        SetLocalModelOnly(true);
    }
}
