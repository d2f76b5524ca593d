/*
 * Drives a connected capture device from a Unity UI in three modes: still photo, video recording
 * and live streaming to an rtmp URL. The footer toggles call SetCaptureState, which swaps the
 * visible action button and settings panel, and then ask the capture controller to switch the
 * device mode. The buttons send start and stop requests. The device's replies arrive as messages
 * subscribed in OnEnable and update the screen through SetRecording and SetRtsping. Those two
 * create or drop _Timer, and a non-null _Timer is the shared sign that a session is running:
 * Update shows its time, stops need more than 3 seconds on it, and the navigation overrides ask
 * for confirmation while it exists. RefreshPreMedia requests a thumbnail of the latest local file,
 * and LoadJPG puts it on the preview button, which opens the player when tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using HardwareInterface;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Implements ThumbnailListener so RefreshPreMedia can register this view on a file and get
/// OnThumbnailFileReady once the thumbnail exists on disk.
/// </summary>
public class USBCaptureView : UIView, ThumbnailListener
{
	//-------------------------------------- the followings are difine in data --------------------------------
	public Button _CaptureBtn;
	public Button _StartRecordBtn;
	public Button _StopRecordBtn;
	public Button _StartRtspBtn;
	public Button _StopRtspBtn;

	/// <summary>
	/// Hidden while a recording or live session runs, so the mode cannot be changed mid-session.
	/// </summary>
	public GameObject _FootPageContent;

	/// <summary>
	/// Indices 0, 1 and 2 are wired to the photo, video and live modes in OnEnable and OnDisable,
	/// so the list needs at least three entries.
	/// </summary>
	public List<Toggle> _FootPage;
	public GameObject _PhotoSettingScrollView;
	public GameObject _VideoSettingScrollView;
	public GameObject _RtspSettingScrollView;
    //--------------------------------------

    public GameObject _PreMediaGo;
    /// <summary>
    /// Start replaces any Inspector value with the first Button found under _PreMediaGo, inactive
    /// ones included.
    /// </summary>
    public Button _PreMediaButton;

    /// <summary>
    /// Holds the current preview thumbnail; LoadJPG destroys the previous texture before storing a
    /// new one.
    /// </summary>
    [HideInInspector]
    public Texture2D _PanoTex;
    
	public Text _ElapsedTime;
	
	/// <summary>
	/// Null when no session is running. SetRecording(true) and SetRtsping(true) create it, and
	/// their false branches set it back to null.
	/// </summary>
	private CrudeElapsedTimer _Timer;
	
	/// <summary>
	/// Screen.sleepTimeout as it was before a start request, put back on stop, failure, offline or
	/// disable.
	/// </summary>
	private int _SleepTimeout;
	
	/// <summary>
	/// Navigation queued by a confirmed leave request; it runs once, and is cleared, when a record
	/// or live stop reply arrives.
	/// </summary>
	private System.Action _NextNavigationAction;
	
	/// <summary>
	/// Marks a live start attempt, so the RTMP failure messages are acted on only while an attempt
	/// is active.
	/// </summary>
	private bool _DoingRtsp = false;

	[HideInInspector]
	public static ENUM_CAPTURE_STATE _CurrentCaptureState;
	

	/// <summary>
	/// SetCaptureState has a branch for each of the first three values only.
	/// </summary>
	public enum ENUM_CAPTURE_STATE
	{
		ECS_PHOTO = 0,
		ECS_VIDEO,
		ECS_RTSP,
		ECS_IDEL,
	};


	protected override void Awake()
	{
		base.Awake();

		_CurrentCaptureState = ENUM_CAPTURE_STATE.ECS_PHOTO;
		// The elapsed-time label stays hidden until a session starts.
		_ElapsedTime.gameObject.SetActive (false);

    }
	protected override void Start()
	{
		base.Start();
        _PreMediaGo.SetActive(false);
        // _PreMediaGo has just been deactivated, so the search must include inactive children to
        // find the button.
        _PreMediaButton = _PreMediaGo.GetComponentInChildren<Button>(true);
        if (_PreMediaButton)
        {
            _PreMediaButton.onClick.AddListener(OnPreMedia);
        }
        RefreshPreMedia();
        // OnEnable runs before Start, so the toggle listener is already attached. The state is
        // already photo from Awake, so its guard skips the mode request. The next line lays out
        // the photo controls directly.
        _FootPage[0].isOn = true;
        SetCaptureState (ENUM_CAPTURE_STATE.ECS_PHOTO);
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	protected override void OnEnable()
	{
        base.OnEnable();

		// Added on every enable; OnDisable clears these buttons with RemoveAllListeners, so each
		// enable starts with fresh listeners.
		_CaptureBtn.onClick.AddListener(OnCapture);
		_StartRecordBtn.onClick.AddListener(OnRecordStart);
		_StopRecordBtn.onClick.AddListener(OnRecordStop);
		_StartRtspBtn.onClick.AddListener(OnRtspStart);
		_StopRtspBtn.onClick.AddListener(OnRtspStop);

		_FootPage[0].onValueChanged.AddListener(OnToggleCaptureMode);
		_FootPage[1].onValueChanged.AddListener(OnToggleRecordMode);
		_FootPage[2].onValueChanged.AddListener(OnToggleRTSPMode);

        if (_PreMediaButton)
        {
            _PreMediaButton.onClick.AddListener(OnPreMedia);
        }

        // Each subscription here is removed in OnDisable, so replies are handled only while the
        // view is enabled.
        Message.AddListener<RSP_GET_FILE_LIST_CMD>(OnRspPreMedia);
        Message.AddListener<RSP_SET_PHOTO_MODE_CMD>(OnSetPhotoModeRsp);
		Message.AddListener<RSP_SET_VIDEO_MODE_CMD>(OnSetVideoModeRsp);
		Message.AddListener<RSP_SET_RTSP_MODE_CMD>(OnSetRtspModeRsp);
		Message.AddListener<N2C_OfflineError>(OnOffline);
		Message.AddListener<RSP_TAKE_PHOTO_CMD>(OnTakePhotoRsp);
		Message.AddListener<RSP_TIME_TAKE_PHOTO_CMD>(OnTimeTakePhotoRsp);
		Message.AddListener<RSP_RECORD_START_CMD>(OnStartRecordRsp);
		Message.AddListener<RSP_RECORD_STOP_CMD>(OnStopRecordRsp);
		Message.AddListener<RSP_RTSP_START_CMD>(OnStartRtspRsp);
		Message.AddListener<RSP_RTSP_STOP_CMD>(OnStopRtspRsp);
        Message.AddListener<RSP_RECORD_STATUS_CMD>(OnRspRecordStatus);
		Message.AddListener<RSP_RECORD_TIME_CMD>(OnRspRecordTime);
        Message.AddListener<RSP_RECORD_TIME_CMD>(OnRspRecordTime);
        Message.AddListener<RtmpStateMessage>(OnRtmpStateException);

        // Lets this view veto the switch bar's file-system and settings toggles; the handlers
        // return false while a session runs. Both overrides are cleared in OnDisable.
        MonoSingleton<PISwitchBar>.Instance._FileSystemToggle._ToggleOverrideListener = OnToggleFileSystem;
		MonoSingleton<PISwitchBar>.Instance._SettingToggle._ToggleOverrideListener = OnToggleDeviceInfo;

        RefreshPreMedia();
        StartCoroutine(DelayEnable());
        // Deactivating the GameObject stops coroutines, so a CaptureWait cut short would leave the
        // capture throttle set without this reset.
        bCapturing = false;
    }

    /// <summary>
    /// Turning off Button.enabled keeps the buttons visible but ignores clicks for the first second
    /// after each enable.
    /// </summary>
    private IEnumerator DelayEnable()
    {
		_CaptureBtn.enabled = false;
		_StartRecordBtn.enabled = false;
		_StopRecordBtn.enabled = false;
		_StartRtspBtn.enabled = false;
		_StopRtspBtn.enabled = false;

        yield return new WaitForSeconds(1f);

		_CaptureBtn.enabled = true;
		_StartRecordBtn.enabled = true;
		_StopRecordBtn.enabled = true;
		_StartRtspBtn.enabled = true;
		_StopRtspBtn.enabled = true;
    }

    /// <summary>
    /// Order matters: the stop requests below read _Timer, so they must run before
    /// SetRecording(false) and SetRtsping(false) set it to null.
    /// </summary>
    protected override void OnDisable()
	{
		MonoSingleton<PISwitchBar>.Instance._FileSystemToggle._ToggleOverrideListener = null;
		MonoSingleton<PISwitchBar>.Instance._SettingToggle._ToggleOverrideListener = null;

		_FootPage[0].onValueChanged.RemoveListener(OnToggleCaptureMode);
		_FootPage[1].onValueChanged.RemoveListener(OnToggleRecordMode);
		_FootPage[2].onValueChanged.RemoveListener(OnToggleRTSPMode);

		_CaptureBtn.onClick.RemoveAllListeners();
		_StartRecordBtn.onClick.RemoveAllListeners();
		_StopRecordBtn.onClick.RemoveAllListeners();
		_StartRtspBtn.onClick.RemoveAllListeners();
		_StopRtspBtn.onClick.RemoveAllListeners();

        Message.RemoveListener<RSP_GET_FILE_LIST_CMD>(OnRspPreMedia);
        Message.RemoveListener<RSP_SET_PHOTO_MODE_CMD>(OnSetPhotoModeRsp);
		Message.RemoveListener<RSP_SET_VIDEO_MODE_CMD>(OnSetVideoModeRsp);
		Message.RemoveListener<RSP_SET_RTSP_MODE_CMD>(OnSetRtspModeRsp);
		Message.RemoveListener<N2C_OfflineError>(OnOffline);
		Message.RemoveListener<RSP_TAKE_PHOTO_CMD>(OnTakePhotoRsp);
		Message.RemoveListener<RSP_TIME_TAKE_PHOTO_CMD>(OnTimeTakePhotoRsp);
		Message.RemoveListener<RSP_RECORD_START_CMD>(OnStartRecordRsp);
		Message.RemoveListener<RSP_RECORD_STOP_CMD>(OnStopRecordRsp);
		Message.RemoveListener<RSP_RTSP_START_CMD>(OnStartRtspRsp);
		Message.RemoveListener<RSP_RTSP_STOP_CMD>(OnStopRtspRsp);
		Message.RemoveListener<RSP_RECORD_STATUS_CMD>(OnRspRecordStatus);
		Message.RemoveListener<RSP_RECORD_TIME_CMD>(OnRspRecordTime);
        Message.RemoveListener<RtmpStateMessage>(OnRtmpStateException);

        if (_PreMediaButton)
        {
            _PreMediaButton.onClick.RemoveAllListeners();
        }
        // _SleepTimeout is only meaningful once a start was requested, so it is restored only
        // while a session timer exists.
        if (_Timer != null)
        {
            Screen.sleepTimeout = _SleepTimeout;
        }
        // Each stop sends a request only if its mode is current and the session has run for more
        // than 3 seconds.
        OnRtspStop ();
        OnRecordStop ();
        SetRecording(false);
		SetRtsping(false);
        base.OnDisable();
	}
	
	protected void Update()
	{
		UpdateTimer();
	}

	/// <summary>
	/// Example: an elapsed time of 3725.4 s casts to 3725, giving h = 1, m = 125 / 60 = 2, s = 5,
	/// shown as "01:02:05".
	/// </summary>
	private void UpdateTimer()
	{
		if (_Timer != null)
		{
			_Timer.Advance(Time.deltaTime);

			float a = _Timer.ElapsedTime;
			int h = (int)a / 3600;
			int m = ((int)a % 3600) / 60;
			int s = (int)a % 60;
			_ElapsedTime.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", h, m, s);
        }
	}
	
	/// <summary>
	/// Acts only when a toggle turns on and the mode actually changes, so re-selecting a mode or
	/// the "off" event from the old toggle sends nothing. The UI switches at once; the reply
	/// handlers only show a toast.
	/// </summary>
	private void OnToggleCaptureMode(bool b)
	{
		if (b && (_CurrentCaptureState != ENUM_CAPTURE_STATE.ECS_PHOTO))
		{
			SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
			ControllerInstance<PICaptureCenterController>().ReqSetPhotoMode();
		}
	}
	private void OnToggleRecordMode (bool b)
	{
		if (b && (_CurrentCaptureState != ENUM_CAPTURE_STATE.ECS_VIDEO))
		{
			SetCaptureState(ENUM_CAPTURE_STATE.ECS_VIDEO);
			ControllerInstance<PICaptureCenterController>().ReqSetVideoMode();
		}
	}
    private void OnToggleRTSPMode (bool b)
	{
		if (b && (_CurrentCaptureState != ENUM_CAPTURE_STATE.ECS_RTSP))
        {
			SetCaptureState (ENUM_CAPTURE_STATE.ECS_RTSP);
            ControllerInstance<PICaptureCenterController>().ReqSetRtspMode();
        }
    }
    /// <summary>
    /// True for one second after a capture press; OnCapture ignores presses while it is set.
    /// </summary>
    bool bCapturing = false;

    private IEnumerator CaptureWait()
    {
        bCapturing = true;
        yield return new WaitForSeconds(1f);
        bCapturing = false;
    }

    /// <summary>
    /// The throttle starts on any press, but only photo mode sends a request.
    /// </summary>
    private void OnCapture()
	{
		if (bCapturing)
			return;
		StartCoroutine(CaptureWait());

		if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
		{
			// A cached value of 0 sends an immediate photo request. Any other value is sent as the
			// argument of the timed photo request.
			int idx = HardwareInterfaceManager.Instance.GetUIStateCacheService ().GetTimeCapture ();
			if (idx == 0) {
				HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, 0);
			} else {
				HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, idx);
			}
			// The dialog stays open while the photo is taken. OnTimeTakePhotoRsp writes the
			// remaining seconds into its title, and the photo replies close it. The first callback
			// sets _break on the device service's timed-photo command object.
			MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(null,
					() => {
				UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_photo_timer_warning"));
				MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
				RSP_TIME_TAKE_PHOTO_CMD cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_TIME_TAKE_PHOTO_CMD>();
				cmd._break = true;
			},
					() => {
			}, -1f,
					PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE,
					PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.TWO);
		}
	}

	/// <summary>
	/// Starts only in video mode with no session timer. The UI switches only when OnStartRecordRsp
	/// reports success.
	/// </summary>
	private void OnRecordStart()
	{
		ATrace.Log ("OnRecordStart");
		if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO && _Timer == null)
		{
			ControllerInstance<PICaptureCenterController>().ReqRecordStart();

            // Keep the current sleep timeout so the stop path can put it back; NeverSleep stops the screen
            // from dimming during a recording.
            _SleepTimeout = Screen.sleepTimeout;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
    }

    /// <summary>
    /// Does nothing before more than 3 seconds have passed; a press at 2.5 s leaves the recording
    /// running. The UI resets when OnStopRecordRsp arrives.
    /// </summary>
    private void OnRecordStop()
	{
		if(_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO && _Timer != null && _Timer.ElapsedTime > 3.0f)
        {
			ControllerInstance<PICaptureCenterController>().ReqRecordStop();

            Screen.sleepTimeout = _SleepTimeout;
		}
    }

    /// <summary>
    /// checkingInternet is true while a connectivity check is pending. Whichever finishes first,
    /// the check callback or the dialog callback, clears it, and the other then backs off. isOnline
    /// keeps the check's result for that later callback.
    /// </summary>
    bool checkingInternet = false;
    bool isOnline = false;
    bool holdForInput = false;
    /// <summary>
    /// Live start happens in two stages: a connectivity check runs alongside a waiting dialog, and
    /// only an online result leads on to OnCheckRTSPUrl.
    /// </summary>
    private void OnRtspStart()
    {
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
        {
            _DoingRtsp = true;
            checkingInternet = true;
            StartCoroutine(MonoSingleton<PIShareManager>.Instance.CheckInternetConnection((float startTime, bool online) =>
            {
                Debug.LogFormat("checkInternet ret: {0} elapse:{1}", online, Time.time - startTime);
                // The dialog callback already cleared the flag, so this late result is ignored.
                if (!checkingInternet)
                {
                    Debug.Log("checkOnline > timeout, drop checkOnline");
                    return;
                }

                checkingInternet = false;
                isOnline = online;
                Debug.Log("checkOnline < timeout, close checking");
                if (online)
                {
                    // Closes the waiting dialog before the URL is checked.
                    MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
                    OnCheckRTSPUrl();
                }
                else
                {
                    MonoSingleton<PIShareManager>.Instance.JumpToSysWifi();
                }
            }));
            // Passed to Show along with the callback below; the callback's own logging treats its
            // call as the timeout path.
            int waitForSec = 3;
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_share_check_internet"),
                () =>
                {
                    Debug.LogFormat("timeout! checkingInternet:{0} holding:{1}", checkingInternet, holdForInput);

                    // The check already finished: only an offline result still leads to the Wi-Fi
                    // settings.
                    if (!checkingInternet)
                    {
                        Debug.LogFormat("timeout > checkOnline，drop timeout");
                        if (!isOnline)
                        {
                            MonoSingleton<PIShareManager>.Instance.JumpToSysWifi();
                        }
                        return;
                    }
                    // The check is still pending: this callback takes over, so a later check
                    // result is dropped, and the user is sent to the Wi-Fi settings.
                    checkingInternet = false;
                    Debug.Log("timeout < checkOnline, close checking");
                    MonoSingleton<PIShareManager>.Instance.JumpToSysWifi();
                }, null, waitForSec);
        }
    }

    /// <summary>
    /// Reached only after an online result. An empty cached URL asks the user to enter one.
    /// </summary>
    private void OnCheckRTSPUrl()
    {
        UIStateCacheServiceBase cache = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService();
        if (string.IsNullOrEmpty(cache._RTSPURL))
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_rtspurl_input"),
                () =>
                {

                }, null);
        }
        else
        {
            string url = cache._RTSPURL.Trim();
            if (url.Contains("rtmp://"))
            {
                // A running session timer blocks a second start request.
                if (_Timer == null)
                {					
                    ControllerInstance<PICaptureCenterController>().ReqRtspStart();
                    Debug.Log("Right RTSP Url,Start RTSP :" + url);
                    _SleepTimeout = Screen.sleepTimeout;
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                }
            }
            else
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_rtspurl_wrong"),
                () =>
                {
                }, null);
                Debug.Log("Error RTSP Url,Couldn't RTSP :" + url);
            }

        }
    }

    /// <summary>
    /// Same rule as OnRecordStop: live mode, a timer, and more than 3 seconds elapsed.
    /// SetRtsping(false) then runs from the stop reply or failure handler.
    /// </summary>
    private void OnRtspStop()
    {
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
        {
            Debug.Log("_CurrentCaptureState = " + _CurrentCaptureState);
            if (_Timer != null && _Timer.ElapsedTime > 3.0f)
            {
                Debug.Log("_Timer.ElapsedTime" + _Timer.ElapsedTime);
                ControllerInstance<PICaptureCenterController>().ReqRtspStop();
                Debug.Log("ControllerInstance<PICaptureCenterController>().ReqRtspStop");
                Screen.sleepTimeout = _SleepTimeout;
            }
        }
    }

    /// <summary>
    /// Mode replies only show a toast. The buttons and panels were already switched when the toggle
    /// changed, and a failure does not switch them back.
    /// </summary>
    private void OnSetPhotoModeRsp(RSP_SET_PHOTO_MODE_CMD msg)
	{
		if (msg._State == RSP_SET_PHOTO_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
		{
			UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo_mode_succ"));
            // The preview depends on the mode (photo or video file, or hidden for live), so it is
            // refreshed once the device confirms.
            RefreshPreMedia();
        }
		else
		{
			UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo_mode_failed"));
        }
	}
	private void OnSetVideoModeRsp(RSP_SET_VIDEO_MODE_CMD msg)
    {
        if (msg._State == RSP_SET_VIDEO_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_mode_succ"));
            RefreshPreMedia();
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_mode_failed"));
        }
    }
	private void OnSetRtspModeRsp(RSP_SET_RTSP_MODE_CMD msg)
    {
        if (msg._State == RSP_SET_RTSP_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_live_mode_succ"));
            RefreshPreMedia();
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_live_mode_failed"));
        }
    }

	private void OnRspRecordStatus(RSP_RECORD_STATUS_CMD msg)
	{
		int code = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_RECORD_STATUS, 0);
	}
	private void OnRspRecordTime(RSP_RECORD_TIME_CMD msg)
    {
	}
    /// <summary>
    /// The three push failures are handled only while _DoingRtsp is set, and each handler clears it
    /// first, so repeated failure messages bring up a single dialog.
    /// </summary>
    private void OnRtmpStateException(RtmpStateMessage msg)
    {
        ATrace.Log("OnRtmpStateException:" + msg._State);
        if (msg._State == RtmpStateMessage.EnumRecordExceptionType.BRADANEX_PUSH_STATE_CONNECT_FAILED)
        {
            if (_DoingRtsp)
            {
                _DoingRtsp = false;
                // OnRtspStop runs before SetRtsping(false) clears _Timer, so that stop can pass
                // its timer check and send a stop request to the device from here.
                OnRtspStop();
                SetRtsping(false);
                var errInfo = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_rtspurl_connect_fail");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(errInfo,
                     () =>
                     {

                     }, null);
            }
        }
        else if (msg._State == RtmpStateMessage.EnumRecordExceptionType.BRADANEX_PUSH_STATE_URL_ERROR)
        {
            if (_DoingRtsp)
            {
                _DoingRtsp = false;
                OnRtspStop();
                SetRtsping(false);
                var errInfo = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_rtspurl_connect_fail");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(errInfo,
                     () =>
                     {

                     }, null);
            }
        }
        else if (msg._State == RtmpStateMessage.EnumRecordExceptionType.BRADANEX_PUSH_STATE_CONNECT_ABORT)
        {
            if (_DoingRtsp)
            {
                _DoingRtsp = false;
                OnRtspStop();
                SetRtsping(false);
                var errInfo = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_rtspurl_connect_lost");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(errInfo,
                     () =>
                     {

                     }, null);
            }
        }
        else if (msg._State == RtmpStateMessage.EnumRecordExceptionType.BRADANEX_REOCRD_START_SLICE_RESULT)
        {
            Debug.Log("Slice => BRADANEX_REOCRD_START_SLICE_RESULT");
            // The slice result is forwarded to the helper's slice timer in any mode.
            MonoSingleton<USBCaptureHelper>.Instance._sliceTimer.OnTickEvent();
        }
    }
	/// <summary>
	/// Disables the preview button, then calls OnRspPreMedia right away, which enables it again and
	/// refreshes the thumbnail; the null message is not read there.
	/// </summary>
	private void OnTakePhotoRsp(RSP_TAKE_PHOTO_CMD msg)
	{
		UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo"));
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

        _PreMediaButton.enabled = false;
        OnRspPreMedia(null);
    }
	private void OnTimeTakePhotoRsp(RSP_TIME_TAKE_PHOTO_CMD msg)
	{
		// A positive count updates the open dialog's title as a countdown. Zero or less means the
		// photo is done, so the dialog closes.
		if (msg._Sec > 0) 
		{
			MonoSingleton<PIConfirmMessageViewManager>.Instance.SetTitle(msg._Sec.ToString());
		}
		else
		{
			UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_photo_timer"));
			MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

		}
	}

	private void OnStartRecordRsp(RSP_RECORD_START_CMD msg)
	{
        ATrace.Log("OnStartRecordRsp");
        // Only code 0 counts as success here, unlike the live start reply, which accepts any code
        // of 0 or more.
        if (msg._Code == 0)
		{
			SetRecording(true);
			UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_start"));
			MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            _PreMediaGo.SetActive(false);
        }
		else
		{
			// Code -11 gets a dialog; any other failure code gets a toast with the same text. Both
			// paths reset the buttons and restore the sleep setting saved by OnRecordStart.
			if (msg._Code == -11)
                {
                    MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_noaudio_auth"),
                      () =>
                      {
                          
                            }, null, -1f,
                    PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK,
                    PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
                }
                else
                {
                    UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_noaudio_auth"));
                }
			SetRecording(false);
			Screen.sleepTimeout = _SleepTimeout;
		}
		MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
    }

	/// <summary>
	/// Runs any queued navigation from a confirmed leave request, and only once, then refreshes the
	/// preview for the new recording.
	/// </summary>
	private void OnStopRecordRsp(RSP_RECORD_STOP_CMD msg)
	{
		UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_finish"));
		SetRecording(false);
		MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

		if (_NextNavigationAction != null)
		{
			_NextNavigationAction();
			_NextNavigationAction = null;
		}
        _PreMediaButton.enabled = false;
        OnRspPreMedia(null);
    }

	private void OnStartRtspRsp(RSP_RTSP_START_CMD msg)
	{
		// Any code of 0 or more is success. Of the failures, -11 gets a dialog, -10 a toast, and
		// every other code the wrong-URL dialog.
		if (msg._Code >= 0)
		{
			string str = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_live_start");
			UIViewSingleton<PIToastView>.Instance.Show(str);
			SetRtsping(true);
            _PreMediaGo.SetActive(false);
        }
        else 
		{
			SetRtsping (false);
			Screen.sleepTimeout = _SleepTimeout;

            if (msg._Code == -11)
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_noaudio_auth"),
                    () =>
                    {

                    }, null, -1f,
		            PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK,
		            PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
            else if (msg._Code == -10)
            {
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_noaudio_auth"));
            }
            else
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_rtspurl_wrong"),
                () =>
                {
                }, null);
            }
        }
    }

	/// <summary>
	/// SetRtsping(false) here also clears _DoingRtsp, ending the attempt begun in OnRtspStart.
	/// </summary>
	private void OnStopRtspRsp(RSP_RTSP_STOP_CMD msg)
	{
		string str = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_live_finish");
		UIViewSingleton<PIToastView>.Instance.Show(str);
		SetRtsping(false);
                
        
        if (_NextNavigationAction != null)
		{
			_NextNavigationAction();
			_NextNavigationAction = null;
		}
        _PreMediaButton.enabled = false;
    }

	/// <summary>
	/// Shows exactly one action button and one settings panel for photo, video and live. Any other
	/// value only stores the state and changes no controls.
	/// </summary>
	private void SetCaptureState(ENUM_CAPTURE_STATE state)
	{
		_CurrentCaptureState = state;
		if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
		{
			_CaptureBtn.gameObject.SetActive(true);
			_StartRecordBtn.gameObject.SetActive (false);
			_StopRecordBtn.gameObject.SetActive (false);
			_StartRtspBtn.gameObject.SetActive (false);
			_StopRtspBtn.gameObject.SetActive (false);

			_PhotoSettingScrollView.gameObject.SetActive(true);
			_VideoSettingScrollView.gameObject.SetActive(false);
			_RtspSettingScrollView.gameObject.SetActive (false);
		}
		else if(_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
		{
			_CaptureBtn.gameObject.SetActive(false);
			_StartRecordBtn.gameObject.SetActive (true);
			_StopRecordBtn.gameObject.SetActive (false);
			_StartRtspBtn.gameObject.SetActive (false);
			_StopRtspBtn.gameObject.SetActive (false);

			_PhotoSettingScrollView.gameObject.SetActive(false);
			_VideoSettingScrollView.gameObject.SetActive(true);
			_RtspSettingScrollView.gameObject.SetActive (false);
		}
		else if(_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
		{
			_CaptureBtn.gameObject.SetActive(false);
			_StartRecordBtn.gameObject.SetActive (false);
			_StopRecordBtn.gameObject.SetActive (false);
			_StartRtspBtn.gameObject.SetActive (true);
			_StopRtspBtn.gameObject.SetActive (false);

			_PhotoSettingScrollView.gameObject.SetActive(false);
			_VideoSettingScrollView.gameObject.SetActive(false);
			_RtspSettingScrollView.gameObject.SetActive (true);
		}
	}

	private void OnOffline(N2C_OfflineError msg)
	{
		// A running session is ended on screen first, while its own mode is still set
		if (_Timer != null)
		{
			Screen.sleepTimeout = _SleepTimeout;
		}
		SetRecording(false);
		SetRtsping(false);
		// Back to photo capture module
		SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
		OnRtspStop();
		OnRecordStop();
	}

    /// <summary>
    /// Outside photo and video mode the file type stays photo. A non-empty result opens the player
    /// at the returned index; an empty one shows the "file_empty" toast.
    /// </summary>
    public void OnPreMedia()
    {
        HardwareInterface.RawFile.FileType fileType = HardwareInterface.RawFile.FileType.TYPE_PHOTO;
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            fileType = HardwareInterface.RawFile.FileType.TYPE_PHOTO;
        }
        else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            fileType = HardwareInterface.RawFile.FileType.TYPE_VIDEO;
        }

        List<HardwareInterface.RawFile> ret;
        int idx;
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetLatestFile(
            HardwareInterface.RawFile.LocationFlags.Local, fileType, out ret, out idx);
        if (ret != null && ret.Count > 0)
        {
            Message.Send(new C2C_Show_Player
            {
                _Files = ret,
                _StartIndex = idx,
                _Loc = HardwareInterface.RawFile.LocationFlags.Local,
            });

        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_empty"));
        }
    }

    /// <summary>
    /// The file list message is not read; its arrival only enables the preview button again and
    /// reloads the thumbnail.
    /// </summary>
    private void OnRspPreMedia(HardwareInterface.RSP_GET_FILE_LIST_CMD msg)
    {
        _PreMediaButton.enabled = true;
        RefreshPreMedia();
    }

    /// <summary>
    /// In live mode the preview is hidden and no file lookup runs. Otherwise the local files are
    /// rescanned before asking for the latest one.
    /// </summary>
    private void RefreshPreMedia()
    {
        HardwareInterface.RawFile.FileType fileType = HardwareInterface.RawFile.FileType.TYPE_PHOTO;
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            fileType = HardwareInterface.RawFile.FileType.TYPE_PHOTO;
        }
        else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            fileType = HardwareInterface.RawFile.FileType.TYPE_VIDEO;
        }
        else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
        {
            _PreMediaGo.SetActive(false);
            return;
        }
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();

        List<HardwareInterface.RawFile> ret;
        int idx;
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetLatestFile(
            HardwareInterface.RawFile.LocationFlags.Local, fileType, out ret, out idx);
        // Example: three files with idx 2 request the thumbnail of ret[2], and LoadJPG shows the
        // preview once it is ready. A non-empty list with an index past its end changes nothing.
        if (ret != null && ret.Count > idx)
        {
            HardwareInterface.RawFile raw = ret[idx];
            raw._ThumbnailListener = this;
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL,raw);
        }
        else if (ret == null || ret.Count == 0)
        {
            _PreMediaGo.SetActive(false);
        }
    }

    public void OnThumbnailFileReady(string url)
    {
        // Runs on the TimerManager so the load does not depend on this behaviour's coroutines;
        // LoadJPG checks activeSelf only once, at the start.
        MonoSingleton<TimerManager>.Instance.StartCoroutine(LoadJPG(url));
    }

    private IEnumerator LoadJPG(string url)
    {
        if (!gameObject.activeSelf)
        {
            yield break;
        }
        // WWW reads local paths through a file URL.
        string wwwurl = "file:///" + url;
        WWW www = new WWW(wwwurl);
        // Checks for completion every 0.05 seconds instead of every frame.
        while (!www.isDone)
        {
            yield return new WaitForSeconds(0.05f);
        }
        if (string.IsNullOrEmpty(www.error))
        {
            // The 4x4 size is only a starting point: LoadImageIntoTexture resizes the texture to
            // the decoded image.
            Texture2D localTex = new Texture2D(4, 4, TextureFormat.RGB24, true);
            www.LoadImageIntoTexture(localTex);
            if (_PanoTex != null)
            {
                // Destroys the old texture so that repeated refreshes do not keep piling up
                // textures in memory.
                Destroy(_PanoTex);
            }
            _PanoTex = localTex;
            _PreMediaGo.GetComponentInChildren<RawImage>(true).texture = _PanoTex;
            _PreMediaGo.SetActive(true);
        }
    }
    
	/// <summary>
	/// Acts only in live mode. The true branch shows only the stop button and the timer and hides
	/// the function bar and footer; an existing timer is kept. The false branch brings back the
	/// idle live layout, drops the timer and ends the attempt flag.
	/// </summary>
	private void SetRtsping(bool b)
	{
		if(_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
		{
			if(b)
			{
				_CaptureBtn.gameObject.SetActive(false);
				_StartRecordBtn.gameObject.SetActive (false);
				_StopRecordBtn.gameObject.SetActive (false);
				_StartRtspBtn.gameObject.SetActive (false);
				_StopRtspBtn.gameObject.SetActive (true);
                        
                _ElapsedTime.gameObject.SetActive(true);
				if (_Timer == null)
				{
					_Timer = new CrudeElapsedTimer(99999.0f);
				}
                        
				Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(false);
				_FootPageContent.SetActive(false);
			}
			else
			{
                      
				_CaptureBtn.gameObject.SetActive(false);
				_StartRecordBtn.gameObject.SetActive (false);
				_StopRecordBtn.gameObject.SetActive (false);
				_StartRtspBtn.gameObject.SetActive (true);
				_StopRtspBtn.gameObject.SetActive (false);

				_ElapsedTime.gameObject.SetActive(false);
				_Timer = null;

				Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(true);
				_FootPageContent.SetActive(true);
				_DoingRtsp = false;
            }

		}
	}
	
	/// <summary>
	/// The video twin of SetRtsping, acting only in video mode; it leaves _DoingRtsp alone.
	/// </summary>
	private void SetRecording(bool b)
	{
		if(_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
		{
			if(b)
			{
                 
				_CaptureBtn.gameObject.SetActive(false);
				_StartRecordBtn.gameObject.SetActive(false);
				_StopRecordBtn.gameObject.SetActive(true);
				_StartRtspBtn.gameObject.SetActive (false);
				_StopRtspBtn.gameObject.SetActive (false);
   
				_ElapsedTime.gameObject.SetActive(true);
				if (_Timer == null)
				{
					_Timer = new CrudeElapsedTimer(99999.0f);
				}
       
				Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(false);
				_FootPageContent.SetActive(false);
			}
			else
			{

				_CaptureBtn.gameObject.SetActive(false);
				_StartRecordBtn.gameObject.SetActive (true);
				_StopRecordBtn.gameObject.SetActive (false);
				_StartRtspBtn.gameObject.SetActive (false);
				_StopRtspBtn.gameObject.SetActive (false);

				_ElapsedTime.gameObject.SetActive(false);
				_Timer = null;

				Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(true);
				_FootPageContent.SetActive(true);
            }
        }
	}

	
	private bool OnToggleCapture (bool b)
	{
		return false;
	}
	
	/// <summary>
	/// With no session running it returns true and the switch proceeds. Otherwise it asks for
	/// confirmation and returns false. Confirming requests the stops and queues navigation until a
	/// stop reply comes. Declining sends the capture center view message.
	/// </summary>
	private bool OnToggleFileSystem(bool b)
	{
		if (_Timer != null)
		{
            
			string text = string.Empty;
			if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
			{
                
				text = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_record_navigation");
			}
			else if(_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
			{
                
				text = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_navigation");
			}
                  
			MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(text,
				() =>
				{
          
					OnRecordStop ();
					OnRtspStop ();
					// Each confirmation adds to the chain with +=, and the whole chain runs once
					// when a stop reply arrives. A stop refused by the 3-second rule leaves it
					// queued.
					_NextNavigationAction += () =>
					{
						Simple_Msg.Send<V2V_Show_FileSystem>();
                     
					};
                        
				},
                        
				() =>
				{
                      
					Simple_Msg.Send<V2V_Show_CaptureCenter>();
				}
			);
                  
			return false;
              }
		return true;
	}

	/// <summary>
	/// Same flow as OnToggleFileSystem, with the device info view as the queued target.
	/// </summary>
	private bool OnToggleDeviceInfo(bool b)
	{
		if (_Timer != null)
		{
			string text = string.Empty;
			if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
			{
				text = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_record_navigation");
			}
			else if(_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
			{
				text = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_navigation");
			}
			MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(text,
				() =>
				{
					OnRecordStop ();
					OnRtspStop ();
					_NextNavigationAction += () =>
					{
						Simple_Msg.Send<V2V_Show_DeviceInfo>();
					};
				},
				() =>
				{
					Simple_Msg.Send<V2V_Show_CaptureCenter>();
				}
				);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Asks the device to stop a running session, under the same mode and 3-second checks.
	/// </summary>
	private void OnApplicationQuit()
	{
		OnRecordStop ();
		OnRtspStop ();
	}

	/// <summary>
	/// Unity calls this both when focus is gained and when it is lost, so either change asks to
	/// stop a session that has run for more than 3 seconds.
	/// </summary>
	private void OnApplicationFocus(bool focus)
	{
		OnRecordStop ();
		OnRtspStop ();
	}
}
