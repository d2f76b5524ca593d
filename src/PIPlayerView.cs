/*
 * Hosts the shared player controls around the photo and video sub-views. It switches between the
 * two sub-views, and shows the title and the previous, next, share, download and delete buttons
 * for the current file. OnEnable subscribes the buttons, toggles and bus messages, and OnDisable
 * removes them, so the handlers live only while the view is active. Clicks go to
 * PIPlayerController and its active player controller, and RSP_REQUEST_FILE_CMD replies come back
 * to refresh the buttons and the download bar. Update turns short taps on the scene into showing
 * or hiding the control overlay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreFramework;
using HardwareInterface;
using CustomExtension;

/// <summary>
/// 不同类型的文件各个子界面继承此类
/// </summary>
public class PIPlayerView : UIView
{
	private PIPhotoPlayerView _PhotoPlayerView;
	private PIVideoPlayerView _VideoPlayerView;
	public PIPlayerController _ThisController {
		get { return ControllerInstance<PIPlayerController>(); }
	}

	#region 界面数据
	public GameObject mUIObj;
	public Transform mTopBar;

	public Button mBackBtn;

	public Text mTitle;

	public Button mPreBtn;
	public Button mNextBtn;

	public Toggle mFullScreenToggle;
	public Toggle mUpsideToggle;

	public Toggle mGravityToggle;
	public Button mShareBtn;

	public Image mDownloadProgressImage;
	public Button mDownloadBtn;
	public Button mDeleteBtn;

	public Button mCenterPlayBtn;

	/// <summary>
	/// Target fill for the download bar, which UpdateDownloadProgress approaches a little each
	/// frame; any negative value means no download is shown.
	/// </summary>
	float targetProgress;
	/// <summary>
	/// Where the last press outside the UI landed; it is reset to zero on every release.
	/// </summary>
	public Vector3 mMouseButtonDownPos;
	#endregion

	protected override void Awake ()
	{
		// The true argument also finds sub-views whose objects are inactive, so both are found
		// whichever one starts hidden.
		_PhotoPlayerView = gameObject.GetComponentInChildren<PIPhotoPlayerView> (true);
		_VideoPlayerView = gameObject.GetComponentInChildren<PIVideoPlayerView> (true);
	}

	protected virtual void OnChangeVRMode (C2C_Change_VRMode msg){
		// The gravity toggle is offered only for the inside-sphere mode.
		mGravityToggle.gameObject.SetActive (msg._Mode == VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN);
		UIViewSingleton<VRView>.Instance.ShowModeNameToast (msg._Mode);
	}

	protected override void Start ()
	{
		base.Start ();
		UpdateTopToggle ();
	}

	protected override void OnEnable ()
	{
		// OnBack is handed to AppMain through PushOnBack each time the view is enabled.
		AppMain.OnBackDelegate onBack = new AppMain.OnBackDelegate (OnBack);
		MonoSingleton<AppMain>.Instance.PushOnBack (onBack);

		// 界面UI
		mPreBtn.onClick.AddListener (OnPreBtn);
		mNextBtn.onClick.AddListener (OnNextBtn);

		if (mFullScreenToggle) {
			mFullScreenToggle.onValueChanged.AddListener (OnFullScreen);
		}
		mUpsideToggle.onValueChanged.AddListener (OnToggleUpside);

		// The cached gravity flag is assigned before OnToggleGravity is attached below, so this
		// assignment does not re-send it.
		mGravityToggle.isOn = MonoSingleton<HardwareInterfaceManager> .Instance.GetUIStateCacheService ().GetUseGravity ();
		mGravityToggle.onValueChanged.AddListener (OnToggleGravity);

		mDownloadBtn.onClick.AddListener (OnDownload);
		mShareBtn.onClick.AddListener (OnShare);
		mDeleteBtn.onClick.AddListener (OnDelete);

		// 远程文件删除后回调
		Message.AddListener<N_Broadcast_DeleteRemoteFile> (OnRemoteFileDeleteCallback);
		Message.AddListener<RSP_REQUEST_FILE_CMD> (OnDownloadCallback);
		Message.AddListener<C2C_Change_VRMode> (OnChangeVRMode);

		UIViewSingleton<ViewModeView>.Instance.SetPos (mTopBar, new Vector2 (0, -90));
		UIViewSingleton<ViewModeView>.Instance.ShowGroup (false);

		VRView.ENUM_SHOWMESH_MODE currentMode = UIViewSingleton<VRView>.Instance._CurrentMeshMode;
		mGravityToggle.gameObject.SetActive (currentMode == VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN);
		mUpsideToggle.ChangeValuewithoutNotify (MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService ().GetCamDirDown (), OnToggleUpside);
	}

	protected override void OnDisable ()
	{
		mBackBtn.onClick.RemoveAllListeners ();

		mPreBtn.onClick.RemoveAllListeners ();
		mNextBtn.onClick.RemoveAllListeners ();

		if (mFullScreenToggle) {
			mFullScreenToggle.onValueChanged.RemoveAllListeners ();
		}
		mUpsideToggle.onValueChanged.RemoveListener (OnToggleUpside);
		mGravityToggle.onValueChanged.RemoveListener (OnToggleGravity);

		mDownloadBtn.onClick.RemoveAllListeners ();
		mShareBtn.onClick.RemoveAllListeners ();
		mDeleteBtn.onClick.RemoveAllListeners ();

		Message.RemoveListener<N_Broadcast_DeleteRemoteFile> (OnRemoteFileDeleteCallback);
		Message.RemoveListener<RSP_REQUEST_FILE_CMD> (OnDownloadCallback);
		Message.RemoveListener<C2C_Change_VRMode> (OnChangeVRMode);


		UIViewSingleton<ViewModeView>.Instance.Hide ();

		mUpsideToggle.enabled = true;
		// Leaving the player writes off for gravity and upside-down into the cache and broadcasts
		// both, so the next OnEnable starts from that state.
		OnToggleGravity (false);
		OnToggleUpside (false);
	}

	protected RawFile GetCurrentFile ()
	{
		// Unity objects test false when missing or destroyed, so this returns null unless a player
		// controller is active.
		if (_ThisController && _ThisController._ActivePlayerController) {
			return _ThisController._ActivePlayerController._CurFile;
		}
		return null;
	}

	public void PhotoMode ()
	{
		_VideoPlayerView.Hide ();
		_PhotoPlayerView.Show ();
	}

	public void VideoMode ()
	{
		_PhotoPlayerView.Hide ();
		_VideoPlayerView.Show ();
	}

	/// <summary>
	/// 当点击了下载按钮之后更新UI界面
	/// </summary>
	private void UpdateUICurFile ()
	{
		// 在下载到返回状态时已经将当前视频文件下载到了本地
		if (_ThisController._ActivePlayerController is PIVideoPlayerController
			&& _ThisController._ActivePlayerController._CurrentUrl.Contains (new System.Uri (MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService ().GetDownloadServerUrl ()).Host)
			&& mDownloadBtn.interactable
		) {
			// This is reached only while the active video still plays from the download server's
			// host and the button is still enabled from the previous UpdateUI, meaning the file
			// was remote before this download; Play restarts the current file.
			Debug.Log ("Download success, Reload Local Video!");
			// 完成下载进度
			MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService ()._IsRemoteDownloading = false;
			_ThisController._ActivePlayerController.Play (_ThisController._ActivePlayerController._CurFile);
		}

		// This runs after the check above because UpdateUI recomputes mDownloadBtn.interactable,
		// which that check reads.
		UpdateUI (
			_ThisController._ActivePlayerController._Files,
			_ThisController._ActivePlayerController._CurFile,
			_ThisController._ActivePlayerController._LocationFlags
		);
	}

	/// <summary>
	/// 更新界面显示的UI
	/// </summary>
	/// <param name="listFile">List file.</param>
	/// <param name="file">File.</param>
	/// <param name="location">Location.</param>
	public virtual void UpdateUI (List<RawFile> listFile, RawFile file, RawFile.LocationFlags location)
	{
		SetTitle (file.getName ());

		// Previous and next appear only with two or more files; a single file hides both.
		bool bHasChangeItem = listFile.Count > 1;

		// 页面切换只需要探查文件数
		mPreBtn.gameObject.SetActive (bHasChangeItem);
		mNextBtn.gameObject.SetActive (bHasChangeItem);

		// 当为本地文件时显示分享 并且只显示下载按钮
		mShareBtn.gameObject.SetActive (location != RawFile.LocationFlags.Remote);
		// Remote is compared for equality, so a remote file shows download but not share, and any
		// other location shows share but not download.
		mDownloadBtn.gameObject.SetActive (location == RawFile.LocationFlags.Remote);

		// 当文件在本地存在时只作示意和退出处理
		mDownloadBtn.interactable = !file.LocalExist ();

		// Hides and clears any download bar; a running download shows it again with its next START
		// or PROGRESS reply.
		SetDownloadProgress (-1);
	}

	public void UpdateDownloadProgress ()
	{
		if (targetProgress < 0) {
			mDownloadProgressImage.fillAmount = 0;
		} else {
			// Mathf.Lerp clamps its factor to 0..1. At 60 frames per second the factor is about
			// 0.05, so each frame closes about 5% of the gap, for example from 0 to 0.05 toward a
			// target of 1.
			mDownloadProgressImage.fillAmount = Mathf.Lerp (mDownloadProgressImage.fillAmount, targetProgress, Time.deltaTime * 3);
		}
	}

	/// <summary>
	/// 设置进度条 当值为负值时停止显示进度条
	/// </summary>
	/// <param name="progress">Progress.</param>
	void SetDownloadProgress (float progress)
	{
		if (progress < 0) {
			mDownloadProgressImage.gameObject.SetActive (false);
			targetProgress = progress;
		} else {
			if (!mDownloadProgressImage.gameObject.activeInHierarchy) {
				mDownloadProgressImage.gameObject.SetActive (true);
			}
			targetProgress = progress;
		}
	}

	public virtual void OnBack ()
	{
		// 防止当分享界面开启时按下退出键 导致主界面退出
		if (MonoSingleton<PIShareManager>.Instance.IsShow ()) {
			MonoSingleton<PIShareManager> .Instance.Close ();
		} else {
			MonoSingleton<PanoBoardRenderMaterialManager> .Instance.ReSetUV (null);
			Simple_Msg.Send<V2V_Show_FileSystem>();

			// 当文件预览界面打开时关闭
			if (MonoSingleton<UploadView>.Instance._UploadPreInstance != null) {
				MonoSingleton<UploadView>.Instance.Close ();
			}
		}
	}

	protected virtual void OnPreBtn ()
	{
		ControllerInstance<PIPlayerController>()._ActivePlayerController.PlayPre ();
	}

	protected virtual void OnNextBtn ()
	{
		ControllerInstance<PIPlayerController> ()._ActivePlayerController.PlayNext ();
	}

	/// <summary>
	/// 从竖屏到横屏
	/// </summary>
	/// <param name="isOn"></param>
	protected virtual void OnFullScreen (bool isOn)
	{
		// Turning full screen on also hides the control overlay; turning it off only restores
		// portrait through the remote device service and leaves the overlay as it is.
		if (isOn) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			SetControlUI (true);
		} else {
			// 设定界面为竖屏
			MonoSingleton<HardwareInterfaceManager> .Instance.GetRemoteDeviceService ().SetDefaultPortraitOrientation ();
		}
	}

	protected virtual void OnToggleGravity (bool isOn)
	{
		MonoSingleton<HardwareInterfaceManager> .Instance.GetUIStateCacheService ().SetUseGravity (isOn);
		Bool_Base_Msg.Send<C2C_OpenCloseGravity> (isOn);
	}

	protected virtual void OnToggleUpside (bool isOn)
	{
		MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService ().SetCamDirDown (isOn);
		Bool_Base_Msg.Send<C2C_CamDirUpDown> (isOn);
	}

	/// <summary>
	/// 下载视频
	/// </summary>
	protected void OnDownload ()
	{
		MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService ()._IsLocalUpdateFileView = true;
		// C2C_DownlodingFile is sent with false here and with true in OnDownloadCallback once this
		// file's download succeeds, fails or is cancelled.
		ControllerInstance<PIPlayerController> ().DownloadCurFile ();
		// 在UploadView打开的情况下不显示图标
		Bool_Base_Msg.Send<C2C_DownlodingFile> (false);
	}

	protected virtual void OnShare ()
	{
		ControllerInstance<PIPlayerController>().ShareCurFile ();
	}

	protected virtual void OnDelete ()
	{
		ControllerInstance<PIPlayerController> ().DeleteCurFile ();
	}

	protected virtual void OnPattern(){
		
	}

	// 当远程文件删除成功之后的Toast显示
	private void OnRemoteFileDeleteCallback (N_Broadcast_DeleteRemoteFile msg)
	{
		UIViewSingleton<PIToastView>.Instance.Show (Singleton<LocalizationConfig>.Instance.GetStringByName ("file_warning_delete_complete"));
	}

	// 下载机制回调
	void OnDownloadCallback (RSP_REQUEST_FILE_CMD cmd)
	{
		RawFile curFile = ControllerInstance<PIPlayerController> ()._ActivePlayerController._CurFile;
		bool transfering = curFile.Transfering ();

		// Replies about any other file are ignored.
		if (cmd._File == curFile) {
			switch (cmd._State) {
			// Success, cancel and fail all end the download: UpdateUICurFile refreshes the
			// buttons, and its UpdateUI hides the bar.
			case RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_SUCCESS:
			case RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_CANCEL:
			case RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_FAIL:
				UpdateUICurFile ();
				Bool_Base_Msg.Send<C2C_DownlodingFile> (true);
				break;
			case RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_START:
				if (cmd._File == curFile) {
					SetDownloadProgress (0);
				}
				break;
			case RSP_REQUEST_FILE_CMD.ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_PROGRESS:
				if (cmd._File == curFile) {
					// The reported value becomes the fill target, and Unity keeps fillAmount
					// within 0..1.
					SetDownloadProgress (cmd._Progress);
				}
				break;
			}
		}
	}

	public virtual void Update ()
	{
		// A press counts only when it is not over the UI, checked both for the mouse and for touch
		// id 0.
		if (Input.GetMouseButtonDown (0) && !EventSystem.current.IsPointerOverGameObject () && !EventSystem.current.IsPointerOverGameObject (0)) {
			mMouseButtonDownPos = Input.mousePosition;
		} else if (Input.GetMouseButtonUp (0)) {

			// A release while a toggle is still pending, that is a second tap within 0.25 s,
			// cancels the toggle, so a double tap leaves the overlay as it was.
			if (IsInvoking ("ToggleControlUI")) {
				CancelInvoke ("ToggleControlUI");
			} else {
				//如果手指在UI上松开
				bool isSystemButton = EventSystem.current.IsPointerOverGameObject (0);
				if (!isSystemButton) {
					// An sqrMagnitude under 100 means the pointer moved less than 10 pixels; a
					// move of 6 by 8 gives exactly 100 and is not a tap.
					if ((Input.mousePosition - mMouseButtonDownPos).sqrMagnitude < 100) {
						Invoke ("ToggleControlUI", 0.25f);
					}
				}
			}
			mMouseButtonDownPos = Vector3.zero;
		}
		UpdateDownloadProgress ();
	}

	void ToggleControlUI ()
	{
		// Visible now means full screen next, so each call flips the overlay, and the field keeps
		// the result for SendChangeVRViewMode.
		isFullScreen = mUIObj.activeSelf;
		SetControlUI (isFullScreen);
	}

	#region 缩放屏幕
	/// <summary>
	/// Only ToggleControlUI updates this field. SetControlUI's parameter of the same name does not
	/// change it, so OnFullScreen leaves it untouched.
	/// </summary>
	private bool isFullScreen = false;

	public void SetControlUI (bool isFullScreen)
	{
		mUIObj.SetActive (!isFullScreen);
	}

	/// <summary>
	/// 发送VR界面变化信息
	/// </summary>
	public void SendChangeVRViewMode ()
	{
		// Picks the taller camera rect when the overlay was last toggled hidden, and the shorter
		// one otherwise; _IsFullScreen is sent as false either way.
		Message.Send<C2C_Change_VRMode> (new C2C_Change_VRMode () {
			_IsFullScreen = false,
			_CamSize = isFullScreen ? new Rect (0, 0.076f, 1, 0.924f) : new Rect (0f, 0.26f, 1, 0.8f),
		});
	}
	#endregion

	#region 界面共用函数
	protected virtual void UpdateTopToggle ()
	{
		// Called from Start to sync both toggles with the cached state; here the gravity toggle
		// follows the cached mesh mode rather than VRView's current one.
		mUpsideToggle.ChangeValuewithoutNotify (MonoSingleton<HardwareInterfaceManager> .Instance.GetUIStateCacheService ().GetCamDirDown (), OnToggleUpside);
		mGravityToggle.ChangeValuewithoutNotify (MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService ().GetUseGravity (), OnToggleGravity);
		mGravityToggle.gameObject.SetActive (MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService ().GetShowMeshMode () == VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN);
	}

	protected virtual void SetTitle (string text)
	{
		// Unity's object test lets views without a title skip this step.
		if (mTitle) {
			mTitle.text = text;
		}
	}
	#endregion
}
