/*
 * Screen-level view of the file browser. It owns the edit toggle and the RZFileListView child. The
 * toggle and ShowHideEditView switch between browse and delete-selection mode. They show or hide
 * RZFileEditView, flip the switch bar and set the controller's operation type. Whenever isOn is
 * set from code, the listener is removed first and added back after, so OnToggleFileSelect does
 * not fire and loop into ShowHideEditView. On disable the list is marked dirty and cleared, so it
 * reloads the next time it is enabled.
 */
using CoreFramework;
using UnityEngine.UI;
using UnityEngine;
using HardwareInterface;

public class RZFileSystemView : PIFileSystemView
{    
	[HideInInspector]
	public RZFileListView mFileListView;

	protected override void Awake()
    {
        base.Awake();
        // Passing true includes inactive children, so the list is found even if it starts
        // disabled.
        mFileListView = gameObject.GetComponentInChildren<RZFileListView>(true);
    }
	protected override void Start()
	{
		mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
		// The edit bar starts hidden until the toggle or a controller call shows it.
		UIViewSingleton<RZFileEditView>.Instance.Hide();
    }
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		mToggleFileEdit.onValueChanged.RemoveAllListeners();
	}
	protected override void OnEnable()
    {
        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetDefaultPortraitOrientation();
        Message.AddListener<V2V_FileList_Empty>(OnFileListEmpty);
        Message.AddListener<N2C_OfflineError>(OnOffline);
        // Each visit to the screen opens in browse mode.
        ShowHideEditView(false);
        mToggleFileEdit.gameObject.SetActive(true);
	}
	protected override void OnDisable()
    {
        ShowHideEditView(false);

        // Marked dirty before it is cleared, so the list's next OnEnable refills it.
        mFileListView.SetDownloadDirty();

        mFileListView.Clear();
        Message.RemoveListener<V2V_FileList_Empty>(OnFileListEmpty);
        Message.RemoveListener<N2C_OfflineError>(OnOffline);
	}
	
	void OnToggleFileSelect(bool b)
	{
		ShowHideEditView(b);
	}

    public override void ShowHideEditView(bool b)
    {
        if ( b)
        {
            UIViewSingleton<RZFileEditView>.Instance.Show();
            Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
            // The controller calls back into UpdateOperationType, which syncs the list's item
            // visuals and the toggle to FOT_DEL.
            ControllerInstance<RZFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_DEL);
            // The listener is off while isOn is assigned, so the assignment does not re-enter
            // OnToggleFileSelect.
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = true;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);            
        }
        else
        {
            UIViewSingleton<RZFileEditView>.Instance.Hide();
            Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
            ControllerInstance<RZFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_NONE);
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = false;           
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        }
    }

    public void DeleteFileUpdateView(RawFile file)
    {
        mFileListView.DeleteUpdateView(file);
    }
    public void FillFileView()
    {
        // Unity's null check: this skips the call when the list component is absent or destroyed.
        if (mFileListView)
        {
            mFileListView.FillFileView();
        }
    }

    public void UpdateOperationType(EFileOperationType operationtype)
    {
        if (mFileListView)
        {
            mFileListView.UpdateOperationType(operationtype);
        }
        // Only FOT_NONE and FOT_DEL move the toggle. Other types leave it unchanged.
        if (operationtype == EFileOperationType.FOT_NONE)
        {
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = false;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        }
        else if (operationtype == EFileOperationType.FOT_DEL)
        {
            mToggleFileEdit.onValueChanged.RemoveAllListeners();
            mToggleFileEdit.isOn = true;
            mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
        }
    }

    private void OnOffline(N2C_OfflineError msg)
    {
        // Going offline closes the waiting-lock dialog if it is open.
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
    }

}
