/*
 * Drives the local file-system screen: edit mode, language choice, version panel and help link.
 * Awake finds the list view among the children. Start wires the edit toggle, hides the edit view
 * and selects the language toggle from LocalizationConfig, and OnEnable and OnDisable add and
 * remove message listeners and button handlers. ShowHideEditView and UpdateOperationType keep the
 * edit toggle, edit view, switch bar and the controller's operation type in step. They set the
 * toggle with its listener removed, so the change does not call back into ShowHideEditView.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using HardwareInterface;

public class RALSADEXFileSystemView : PIFileSystemView
{
	[HideInInspector]
	public RALSADEXFileListView mFileListView;

	[HideInInspector]
	public static int _languageToggleIndex;
	public Toggle[] mLanguageToggles;

	public Button vesionBtn;
	public GameObject vesionObj;
	public Text vesionTex;
	public Button closeBtn;
	public Button operationBtn;



	protected override void Awake()
	{
		base.Awake();
		// Passing true includes inactive children, so the list view is found even when it is
		// hidden.
		mFileListView = gameObject.GetComponentInChildren<RALSADEXFileListView>(true);
	}

	protected override void Start()
	{
		mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
		UIViewSingleton<RALSADEXFileEditView>.Instance.Hide();
		{
			_languageToggleIndex = Singleton<LocalizationConfig>.Instance.GetLanguage();
			// The language number is used directly as the toggle index: toggle 0 sets language 0
			// and toggle 1 sets language 1, and a number past the end of the array throws.
			mLanguageToggles[_languageToggleIndex].isOn = true;
		}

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
		ShowHideEditView(false);
		mToggleFileEdit.gameObject.SetActive(true);
		mLanguageToggles[0].onValueChanged.AddListener(OnLanguageChooseCn);
		mLanguageToggles[1].onValueChanged.AddListener(OnLanguageChooseEng);
		vesionBtn.onClick.AddListener(VesionInformation);
		closeBtn.onClick.AddListener(ClosevesionObj);
		operationBtn.onClick.AddListener(OpreationOfInternet);
	}

	protected override void OnDisable()
	{

		ShowHideEditView(false);
		// Marks the list dirty; RALSADEXFileListView clears the flag when it is enabled again.
		mFileListView.SetDownloadDirty();
		vesionBtn.onClick.RemoveAllListeners();
		closeBtn.onClick.RemoveAllListeners();
		operationBtn.onClick.RemoveAllListeners();
		Message.RemoveListener<V2V_FileList_Empty>(OnFileListEmpty);
		Message.RemoveListener<N2C_OfflineError>(OnOffline);
	}

	private void VesionInformation()
	{
		vesionObj.gameObject.SetActive(true);
		vesionTex.text = Singleton<LocalizationConfig>.Instance.GetStringByName("setting_version") + " " + Singleton<AppInfoConfig>.Instance.GetValueByKey("BUNDLE_VERSION");

	}
	private void ClosevesionObj()
	{
		vesionObj.gameObject.SetActive(false);
	}
	private void OpreationOfInternet()
	{
		// Only indexes 0 and 1 open a page; the host comes from the HelpHost setting or a built-in
		// default.
		if (_languageToggleIndex == 0)
		{

			Application.OpenURL(AppSettings.Get("HelpHost", "http://helpdesk.example") + "/help_CN.html");
		}
		else if (_languageToggleIndex == 1)
		{
			Application.OpenURL(AppSettings.Get("HelpHost", "http://helpdesk.example") + "/help.html");
		}
	}
	static GameObject imageName;
	public static void ShowImage(bool isbool)
	{
		// Finds the first active object named "Image" and keeps it, since Find cannot see it
		// once it has been hidden.
		if (imageName == null)
			imageName = GameObject.Find("Image");

		// If no active object named "Image" existed on the first call, imageName is null and the
		// SetActive calls below throw NullReferenceException.
		if (isbool == true)
		{
			imageName.gameObject.SetActive(true);

		}
		else
		{
			imageName.gameObject.SetActive(false);
		}
		Debug.LogError("imageName+" + imageName.name);
	}
	private void OnToggleFileSelect(bool b)
	{
		ShowHideEditView(b);
	}

	/// <summary>
	/// Setting isOn with the listener attached would call OnToggleFileSelect and repeat this work,
	/// so all listeners are removed first and only OnToggleFileSelect is added back.
	/// </summary>
	public override void ShowHideEditView(bool b)
	{
		if (b)
		{
			UIViewSingleton<RALSADEXFileEditView>.Instance.Show();
			Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
			// Edit mode means delete selection: FOT_DEL while shown, FOT_NONE while hidden.
			this.ControllerInstance<RALSADEXFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_DEL);
			mToggleFileEdit.onValueChanged.RemoveAllListeners();
			mToggleFileEdit.isOn = true;
			mToggleFileEdit.onValueChanged.AddListener(OnToggleFileSelect);
		}
		else
		{
			UIViewSingleton<RALSADEXFileEditView>.Instance.Hide();
			Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
			this.ControllerInstance<RALSADEXFileSystemController>().ChangeFileOperationType(EFileOperationType.FOT_NONE);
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
		// Other operation types leave the toggle as it is; FOT_NONE and FOT_DEL switch it off and
		// on with the same remove-and-re-add pattern.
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

	protected override void OnFileListEmpty(V2V_FileList_Empty msg)
	{
		ShowHideEditView(false);
		// Edit mode is always left first; the edit toggle is then hidden while msg._b is true and
		// shown otherwise.
		this.mToggleFileEdit.gameObject.SetActive(!msg._b);
	}

	private void OnOffline(N2C_OfflineError msg)
	{
		// Going offline closes only the waiting-lock confirmation dialog.
		PIConfirmMessageViewManager.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
	}

	private void OnLanguageChooseCn(bool b)
	{
		// Acts only when the toggle turns on; the toggle turning off does nothing.
		if (b)
		{
			Singleton<LocalizationConfig>.Instance.SetLanguage(0);
			_languageToggleIndex = 0;
			// The index is also saved in PlayerPrefs under "languageToggleIndex", and Save writes
			// it to disk at once.
			PlayerPrefs.SetInt("languageToggleIndex", _languageToggleIndex);
			PlayerPrefs.Save();
		}
	}

	private void OnLanguageChooseEng(bool b)
	{
		if (b)
		{
			Singleton<LocalizationConfig>.Instance.SetLanguage(1);
			_languageToggleIndex = 1;
			PlayerPrefs.SetInt("languageToggleIndex", _languageToggleIndex);
			PlayerPrefs.Save();
		}
	}


}
