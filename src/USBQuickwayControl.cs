/*
 * Builds the USB capture screens: a settings toggle that sends a device command when picked, a
 * connection view that shows a screen-lock tip until the user opts out, and a browser for captured
 * files stored locally. USBFileSystemController holds the current file operation type and pushes
 * each change to USBFileSystemView, which forwards it to USBFileListView and keeps the edit toggle
 * in step. USBFileEditView's buttons call back into the controller. The shared flag
 * USBCaptureHelper.isUpdateFileView is set after a delete. The controller's OnEnable and the
 * list's OnEnable each clear it and refresh files when they see it. V2V_ShowHideSwitchBar messages
 * hide the switch bar while editing and show it again afterwards.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using HardwareInterface;
using System.Collections.Generic;
using CoreFramework;

/// <summary>
/// 1.WTQualityItem 控制单个选项以及其底下的按钮
/// 2.USBToggle 加标记，默认值
/// 3.设置USB快捷菜单组件, 多设备菜单
/// 
/// </summary>
public class USBToggle : Toggle
{
	/// <summary>
	/// Supplies the setting item, the value and the device view that a click passes to
	/// PISettingDeviceParser.
	/// </summary>
	public WTQualityItem _ParentItem;
	/// <summary>
	/// Decides in Start whether the toggle begins on, selected and marked.
	/// </summary>
	public bool _InitIsOn = false;
	public GameObject _Mark;	//标记
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		// The listener is added before isOn is set, so a state change here also runs OnToggle. The
		// mark is still set directly because setting isOn to the value it already has raises no
		// event.
		onValueChanged.AddListener(OnToggle);
		if (_InitIsOn)
		{
			isOn = true;
			// Gives this toggle the EventSystem selection as well as the on state.
			Select();
			_Mark.SetActive(true);
		}
		else
		{
			isOn = false;
			_Mark.SetActive(false);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// This clears every listener on the event, not only OnToggle.
		onValueChanged.RemoveAllListeners();
	}

	void OnToggle(bool b)
	{
		// The target graphic and the mark are kept opposite: on shows only the mark, off shows
		// only the graphic.
		targetGraphic.gameObject.SetActive(!b);
		_Mark.SetActive(b);
	}

	/// <summary>
	/// Replaces the base click handling. A click on an on toggle only turns it off and sends
	/// nothing. A click on an off toggle turns it on and then applies the parent item's value.
	/// </summary>
	public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		// Toggle冲突，这里手动处理选中状态
		if (isOn)
		{
			isOn = false;
		}
		else if(!isOn)
		{
			isOn = true;

			// Only when DoAppCmd returns false is the value stored and sent through
			// OptionItemSelectEvent.
			if (!PISettingDeviceParser.DoAppCmd(_ParentItem.mItem, _ParentItem.mValue, _ParentItem.mParentDeviceInfoItemBaseView))
			{
				OptionItemSelectEvent(_ParentItem.mItem, _ParentItem.mValue);
			}
		}
	}

	private void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
	{
		// Items whose request command is NONE change nothing. Otherwise the value is stored
		// through SetValueByCmd before the same command and value are sent to the hardware.
		ENUM_COMMAND_DEF cmd = item._EnumCmdReq;
		if (cmd == ENUM_COMMAND_DEF.NONE)
			return;

		PISettingDeviceParser.SetValueByCmd(cmd, value);
		MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(cmd, value);
	}
}


/// <summary>
///usb 捕捉中心 连接视图 
/// </summary>
public class USBConnectionView : PIConnectionView
{
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		//如果设备锁频提示设置为不再显示, 则不在提示
		int showScreenLockTip = PlayerPrefs.GetInt("NeverShowScreenLockTip", 0);
		// The key defaults to 0, so the tip shows until a stored value of exactly 1 is found.
		if (showScreenLockTip == 1)
		{
			//不在显示
			return;
		}

		//确认消息框
		string content = Singleton<LocalizationConfig>.Instance.GetStringByName("main_screen_lock");
		// The first callback does nothing. The second receives the state of the "never show again"
		// toggle.
		MonoSingleton<PIConfirmMessageViewManager>.Instance.ShowWithToggle(content, delegate {
			return;
		}
		, Singleton<LocalizationConfig>.Instance.GetStringByName("main_nevershow_again"), delegate (bool b) {
			// Both branches write and save, so the stored choice always follows the toggle. For
			// example, leaving it unticked writes 0 and the tip appears on the next start.
			if (b)
			{
				PlayerPrefs.SetInt("NeverShowScreenLockTip", 1);
				PlayerPrefs.Save();
			}
			else
			{
				PlayerPrefs.SetInt("NeverShowScreenLockTip", 0);
				PlayerPrefs.Save();
			}
			return;
		}
		);

		return;
	}
}


public class USBFileItemView : PIFileItemView
{
	/// <summary>
	/// Shows the file's creation time. mDesc shows the size.
	/// </summary>
	public Text mFileTime;
	/// <summary>
	/// Image offsets for normal mode, used only when _IsBig is false.
	/// </summary>
	public Vector2 _NoneMin;
	public Vector2 _NoneMax;
	/// <summary>
	/// Image offsets for edit mode, used only when _IsBig is false.
	/// </summary>
	public Vector2 _CHOOSEMin;
	public Vector2 _CHOOSEMAX;
	public bool _IsBig;
	public override void UpdateView(EFileOperationType operationtype, RawFile file = null, float progress = 0)
	{
		// A null file keeps the previous mFile, so the item can be redrawn in a new mode without
		// passing the file again.
		if (file != null)
		{
			mFile = file;
		}

		if (mFile == null)
		{
			ATrace.Log("File Item mFile null");

			return;
		}

		mOperationType = operationtype;

		//--
		mDesc.text = HardwareInterfaceManager.getFileSizeInByte2M(mFile.getSize());
		// Only hour and minute are shown, zero padded, so 9:05 becomes "09:05".
		DateTime dt = mFile.getCreateTime();
		mFileTime.text = string.Format("{0:D2}:{1:D2}", dt.Hour, dt.Minute);
		// Only FOT_NONE and FOT_DEL change the widgets. Any other type only updates the text
		// fields.
		if (operationtype == EFileOperationType.FOT_NONE)
		{
			//正常模式
			if (!_IsBig)
			{
				mImage.rectTransform.offsetMin = _NoneMin;
				mImage.rectTransform.offsetMax = _NoneMax;
			}
			// The order of checks matters. A file that exists both locally and remotely shows as
			// downloaded, and a transfer in progress wins over a plain remote file.
			if (mFile.LocalExist())
			{
				//本地已下载
				mDownloadImage.gameObject.SetActive(false);
				mSelectToggle.gameObject.SetActive(false);
				mDownLoadButton.gameObject.SetActive(false);
				mProgress.gameObject.SetActive(false);
			}
			else if (mFile.Transfering())
			{
				//下载中
				mDownloadImage.gameObject.SetActive(true);
				mSelectToggle.gameObject.SetActive(false);
				mDownLoadButton.gameObject.SetActive(false);
				mProgress.gameObject.SetActive(true);
				mProgress.value = progress;
			}
			else if (mFile.RemoteExist())
			{
				//没下载
				if (progress == 0)
				{
					// A remote file with zero progress offers the download button. With nonzero
					// progress, for example 0.4, it shows the bar at 0.4 instead, even if
					// Transfering() was false.
					mDownloadImage.gameObject.SetActive(false);
					mSelectToggle.gameObject.SetActive(false);
					mDownLoadButton.gameObject.SetActive(true);
					mProgress.gameObject.SetActive(false);
				}
				else
				{
					mDownloadImage.gameObject.SetActive(true);
					mSelectToggle.gameObject.SetActive(false);
					mDownLoadButton.gameObject.SetActive(false);
					mProgress.gameObject.SetActive(true);
					mProgress.value = progress;
				}
			}
		}
		else if (operationtype == EFileOperationType.FOT_DEL)
		{
			//编辑模式
			if (!_IsBig)
			{
				mImage.rectTransform.offsetMin = _CHOOSEMin;
				mImage.rectTransform.offsetMax = _CHOOSEMAX;
			}

			mDownloadImage.gameObject.SetActive(false);
			mSelectToggle.gameObject.SetActive(true);
			// Entering edit mode clears this item's selection, so each edit session starts with
			// nothing selected.
			mSelectToggle.isOn = false;
			mDownLoadButton.gameObject.SetActive(false);
			mProgress.gameObject.SetActive(false);
		}
	}
}


/// <summary>
/// UB文件系统控制器
/// </summary>
public class USBFileSystemController : PIFileSystemController
{
	protected override void Start()
	{
		// base.Start is not called. This only starts a local file check, whose result arrives
		// later as N_Broadcast_GetLocalFiles and is handled by OnLocalGetFiles.
		MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();
	}

	protected override void OnEnable()
	{
		//send
		Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);

		//addlistener
		Message.AddListener<N_Broadcast_GetLocalFiles>(OnLocalGetFiles);
		// OnConnectDevice and OnRemoteFileDeleteCallback are inherited handlers. All three
		// listeners are removed again in OnDisable.
		Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);

		Message.AddListener<N_Broadcast_DeleteRemoteFile>(OnRemoteFileDeleteCallback);

		//需要刷新时重新检查文件
		if (MonoSingleton<USBCaptureHelper>.Instance.isUpdateFileView)
		{
			// The flag is cleared here, so if this runs first, the list view's own OnEnable check
			// will not refill it a second time.
			MonoSingleton<USBCaptureHelper>.Instance.isUpdateFileView = false;
			MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();
			StartUpdateRomoteFile();
		}

		// The thumbnail process is reset on both enable and disable.
		MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().ResetThumbnailProcess();
		MonoSingleton<AppMain>.Instance.ClearOnBackStack();
	}

	protected override void OnDisable()
	{
		//remove listener
		Message.RemoveListener<N_Broadcast_GetLocalFiles>(OnLocalGetFiles);
		Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
		Message.RemoveListener<N_Broadcast_DeleteRemoteFile>(OnRemoteFileDeleteCallback);

		MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().ResetThumbnailProcess();
	}

	/// <summary>
	/// 改变文件操作状态
	/// </summary>
	/// <param name="type"></param>
	public override void ChangeFileOperationType(EFileOperationType type)
	{
		// The type is stored before the view is told, so item clicks handled afterwards use the
		// new mode.
		mFileOperationType = type;

		this.ViewInstance<USBFileSystemView>().UpdateOperationType(type);
	}

	/// <summary>
	/// 开始更新远程文件列表
	/// </summary>
	public override void StartUpdateRomoteFile()
	{
		// When offline, no request is sent and the shown remote state stays as it was.
		if (MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
		{
			MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
			MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
		}
	}

	/// <summary>
	/// 进行操作 删除，分享
	/// </summary>
	/// <param name="operaton"></param>
	public void DoOperation(EFileOperationType operaton)
	{
		if (operaton == EFileOperationType.FOT_DEL)
		{
			// GetSelectList returns a new list. The delete callback therefore works on the files
			// selected at this moment.
			USBFileListView file_list = this.ViewInstance<USBFileSystemView>().mFileListView;
			//删除
			List<RawFile> selectList = file_list.GetSelectList();
			if (selectList.Count > 0)
			{
				string content = Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete");
				// On confirm, the selected files are deleted and the screen returns to normal
				// mode. On cancel, delete mode is kept and the edit view is shown again, since
				// OnDelete hides it after calling here.
				MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(content, delegate {
					DeleteSelectedLocalFiles(selectList);
					ShowHideEditView(false);
					ChangeFileOperationType(EFileOperationType.FOT_NONE);
				}
				, delegate {
					ChangeFileOperationType(EFileOperationType.FOT_DEL);
					UIViewSingleton<USBFileEditView>.Instance.Show();
				});
			}
			else
			{
				// With nothing selected, a warning is shown and confirming it returns to delete
				// mode with the edit view shown.
				MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_select_file"),
						delegate {
							ChangeFileOperationType(EFileOperationType.FOT_DEL);
							UIViewSingleton<USBFileEditView>.Instance.Show();
						},
						null);
			}
		}

		//分享
		else if (operaton == EFileOperationType.FOT_SHARE)
		{
			USBFileListView file_list = this.ViewInstance<USBFileSystemView>().mFileListView;
			List<RawFile> selectList = file_list.GetSelectList();
			if (selectList.Count > 0)
			{
				// Only the first selected file is shared. Any further selections are ignored.
				MonoSingleton<PIShareManager>.Instance.Share(selectList[0], true);
			}

			// Sharing always leaves edit mode, whether or not a file was selected.
			ShowHideEditView(false);
			ChangeFileOperationType(EFileOperationType.FOT_NONE);
		}
	}

	public override void OnSelectAll()
	{
		USBFileListView file_list = this.ViewInstance<USBFileSystemView>().mFileListView;
		file_list.SetFileSelectAll();
	}

	/// <summary>
	/// 操作文件项
	/// </summary>
	/// <param name="file"></param>
	public override void DoFileItemOperation(RawFile file)
	{
		// In normal mode a tap opens the player over all local files, starting at the tapped
		// file's index in that list.
		if (mFileOperationType == EFileOperationType.FOT_NONE)
		{
			//show pic player
			C2C_Show_Player msg = new C2C_Show_Player();
			List<RawFile> files = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_ALL);
			int startindex = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFileIndexInList(files, file);
			msg._Files = files;
			msg._StartIndex = startindex;
			msg._Loc = RawFile.LocationFlags.Local;
			Message.Send<C2C_Show_Player>(msg);
		}
		else if (mFileOperationType == EFileOperationType.FOT_DEL)
		{
			//file select
			USBFileSystemView fsv = this.ViewInstance<USBFileSystemView>();
			// In delete mode a tap flips the item's selection. A file with no item view is
			// ignored.
			PIFileItemView item = fsv.mFileListView.GetItemView(file);
			if (item != null)
			{
				item.SetSelected(!item.IsSelected());
			}
		}
	}

	protected override void DeleteSelectedLocalFiles(List<RawFile> selectList)
	{
		// The toast is shown after DeleteLocalFiles returns. Each deleted file is then removed
		// from the list view one by one.
		DeleteLocalFiles(selectList);

		//提示删除成功
		UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_complete"));
		foreach (RawFile file in selectList)
		{
			DeleteFileUpdateView(file);
		}
	}

	/// <summary>
	/// 显示或者隐藏编辑界面
	/// </summary>
	/// <param name="b"></param>
	public override void ShowHideEditView(bool b)
	{
		this.ViewInstance<USBFileSystemView>().ShowHideEditView(b);
	}

	/// <summary>
	/// 更新删除选项
	/// </summary>
	/// <param name="file"></param>
	protected override void DeleteFileUpdateView(RawFile file)
	{
		this.ViewInstance<USBFileSystemView>().DeleteFileUpdateView(file);
	}

	/// <summary>
	/// 本地文件列表获取成功
	/// </summary>
	/// <param name="msg"></param>
	protected override void OnLocalGetFiles(N_Broadcast_GetLocalFiles msg)
	{
		// Refills the whole list from the local file service each time a local file check reports
		// back.
		this.ViewInstance<USBFileSystemView>().FillFileView();
	}
}


/// <summary>
/// USB文件编辑界面
/// </summary>
public class USBFileEditView : UIViewSingleton<USBFileEditView>
{
	public Button _CancelBtn;
	public Button _SelectBtn;
	public Button _ShareBtn;
	public Button _DeleteBtn;

	protected override void Start()
	{
		base.Start();
		// These listeners are added in Start and all removed in OnDestroy before the base
		// teardown.
		_CancelBtn.onClick.AddListener(OnCancel);
		_SelectBtn.onClick.AddListener(OnSelect);
		_DeleteBtn.onClick.AddListener(OnDelete);
		_ShareBtn.onClick.AddListener(OnShare);
	}
	protected override void OnDestroy()
	{
		_CancelBtn.onClick.RemoveAllListeners();
		_SelectBtn.onClick.RemoveAllListeners();
		_DeleteBtn.onClick.RemoveAllListeners();
		_ShareBtn.onClick.RemoveAllListeners();
		base.OnDestroy();
	}

	void OnDelete()
	{
		this.ControllerInstance<USBFileSystemController>().DoOperation(EFileOperationType.FOT_DEL);
		// Hiding also shows the switch bar again.
		Hide();

		// Set after the delete, so the next enable of the controller or the list refreshes the
		// files.
		MonoSingleton<USBCaptureHelper>.Instance.isUpdateFileView = true;
	}
	void OnShare()
	{
		this.ControllerInstance<USBFileSystemController>().DoOperation(EFileOperationType.FOT_SHARE);
		Hide();
	}
	void OnCancel()
	{
		this.ControllerInstance<USBFileSystemController>().CancelOperation();
		Hide();
	}
	void OnSelect()
	{
		this.ControllerInstance<USBFileSystemController>().OnSelectAll();
	}

	/// <summary>
	/// Show and Hide always send the switch bar message, so the bar is hidden exactly while this
	/// view is up.
	/// </summary>
	override public void Show()
	{
		base.Show();
		Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
	}

	override public void Hide()
	{
		base.Hide();
		Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
	}
}


/// <summary>
///文件列表
/// </summary>
public class USBFileListView : UIView
{
	public PIFileListView mFileListView;
	/// <summary>
	/// Set when the file system view is disabled. It lets the next enable of this list consider a
	/// refill.
	/// </summary>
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
		// Each enable or disable of the list leaves edit mode through the controller.
		this.ControllerInstance<USBFileSystemController>().ShowHideEditView(false);

		//重新下载了文件 需要重新刷新
		if (mDownloadDirty)
		{
			// A refill needs both the dirty mark and the shared update flag. The dirty mark is
			// cleared either way, while the shared flag is cleared only when the refill happens.
			if (MonoSingleton<USBCaptureHelper>.Instance.isUpdateFileView)
			{
				MonoSingleton<USBCaptureHelper>.Instance.isUpdateFileView = false;
				FillFileView();
			}
			mDownloadDirty = false;
		}
	}

	protected override void OnDisable()
	{
		this.ControllerInstance<USBFileSystemController>().ShowHideEditView(false);
		base.OnDisable();
	}

	/// <summary>
	/// 填充文件列表
	/// </summary>
	public void FillFileView()
	{
		HashMap<string, List<RawFile>> dic = null;

		// Local files of every type, grouped by creation day and keyed by a string, are handed to
		// the inner list view as a whole.
		dic = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFilesDicByCreateDay(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_ALL);
		mFileListView.FillFileView(dic);
	}

	public void DeleteUpdateView(RawFile file)
	{
		mFileListView.DeleteUpdateView(file);
	}

	public void SetFileSelectAll()
	{
		mFileListView.SetFileSelectAll();
	}

	/// <summary>
	/// 获取选择列表中文件
	/// </summary>
	/// <returns></returns>
	public List<RawFile> GetSelectList()
	{
		// The result is copied into a new list, so callers can keep or change it without touching
		// the inner view's list.
		List<RawFile> selectedList = mFileListView.GetSelectFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_ALL);
		List<RawFile> ret = new List<RawFile>();
		ret.AddRange(selectedList);

		return ret;
	}

	public void UpdateItem(RawFile file, EFileOperationType operationtype, float progress)
	{
		// Items are found by file name. A file with no item view is skipped silently.
		PIFileItemView child = mFileListView.GetItemView(file.getName());
		if (child != null)
		{
			child.UpdateView(operationtype, file, progress);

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


/// <summary>
/// USB文件系统快捷操作界面
/// </summary>
public class USBFileSystemOneDeviceView : USBFileSystemView
{
	public Button _BackButton;

	protected override void OnEnable()
	{
		base.OnEnable();
		// The back listener is added on each enable and removed on each disable, so it is never
		// registered twice.
		_BackButton.onClick.AddListener(OnBack);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		_BackButton.onClick.RemoveListener(OnBack);
	}

	void OnBack()
	{
		Simple_Msg.Send<V2V_Show_CaptureCenter>();
	}
}


/// <summary>
/// USB文件系统界面
/// </summary>
public class USBFileSystemView : PIFileSystemView
{
	[HideInInspector]
	public USBFileListView mFileListView;

	/// <summary>
	/// The file list is searched including inactive children, so it is found even if it starts
	/// hidden.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		//file list
		mFileListView = gameObject.GetComponentInChildren<USBFileListView>(true); //有可能被隐藏了
	}

	/// <summary>
	/// base.Start is not called. The edit view starts hidden.
	/// </summary>
	protected override void Start()
	{
		mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
		UIViewSingleton<USBFileEditView>.Instance.Hide();
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		mToggleFileEdit.onValueChanged.RemoveAllListeners();
	}

	protected override void OnEnable()
	{
		// Each enable sets the remote device service to its default portrait orientation before
		// listeners are added.
		MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetDefaultPortraitOrientation();

		//Add listener
		Message.AddListener<V2V_FileList_Empty>(OnFileListEmpty);
		Message.AddListener<N2C_OfflineError>(OnOffline);

		// Every enable starts in normal mode with the edit toggle visible.
		ShowHideEditView(false);
		mToggleFileEdit.gameObject.SetActive(true);
	}

	protected override void OnDisable()
	{
		ShowHideEditView(false);
		// Marks the list dirty, so its next enable refills if the shared update flag is also set.
		mFileListView.SetDownloadDirty();

		Message.RemoveListener<V2V_FileList_Empty>(OnFileListEmpty);
		Message.RemoveListener<N2C_OfflineError>(OnOffline);
	}

	void OnToggleFileSelect(bool b)
	{
		ShowHideEditView(b);
	}

	/// <summary>
	/// 显示或者隐藏编辑视图
	/// </summary>
	/// <param name="b"></param>
	public override void ShowHideEditView(bool b)
	{
		if (b)
		{
			//show
			UIViewSingleton<USBFileEditView>.Instance.Show();
			//send
			Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
			//control
			this.ControllerInstance<USBFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_DEL);
			//toggle
			mToggleFileEdit.onValueChanged.RemoveAllListeners();
			// The listener is removed around the isOn change, so setting the toggle does not call
			// OnToggleFileSelect and re-enter this method.
			mToggleFileEdit.isOn = true;
			mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
		}
		else
		{
			//hide
			UIViewSingleton<USBFileEditView>.Instance.Hide();
			//send
			Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
			//control
			this.ControllerInstance<USBFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_NONE);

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

		if (operationtype == EFileOperationType.FOT_NONE)
		{
			// The edit toggle is synced to the mode without firing its listener. Types other than
			// FOT_NONE and FOT_DEL leave it untouched.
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

	protected override void OnFileListEmpty(V2V_FileList_Empty msg)
	{
		ShowHideEditView(false);
		// The edit toggle is hidden when the message's _b is true and shown otherwise. Edit mode
		// is always left first.
		mToggleFileEdit.gameObject.SetActive(!msg._b);
	}

	void OnOffline(N2C_OfflineError msg)
	{
		// Going offline closes any open waiting-lock confirmation view.
		MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
	}
}
