/*
 * Drives a capture screen that switches between photo and video modes, sends photo, timed-photo
 * and record start/stop commands to the hardware layer, and reacts to the response messages that
 * come back. The mode toggles call SetCaptureState to change the layout and ask the capture
 * controller to switch the device mode; successful mode responses then refresh the preview of the
 * newest local file. Recording state is held in _Timer: it is created when a record-start response
 * succeeds and cleared by SetRecording(false), and every "is recording" check reads it. The
 * preview thumbnail flows from RefreshPreMedia through a REQ_GET_THUMBNAIL command to
 * OnThumbnailFileReady and LoadJPG.
 */
using System.Collections;
using System.Collections.Generic;
using CoreFramework;
using DG.Tweening;
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;
using Screen = UnityEngine.Screen;

public class USBCaptureTestView : UIView, ThumbnailListener
{
    public Button _CaptureBtn;

    public Button _StartRecordBtn;

    public Button _StopRecordBtn;

    public GameObject _FootPageContent;

    /// <summary>
    /// Index 0 is the photo-mode toggle and index 1 the video-mode toggle, as wired in OnEnable;
    /// Start switches index 0 on.
    /// </summary>
    public List<Toggle> _FootPage;

    public GameObject _PhotoSettingScrollView;

    public GameObject _VideoSettingScrollView;

    public GameObject _PreMediaGo;

    public Button _PreMediaButton;

    /// <summary>
    /// Texture shown in the preview image; this view creates it in LoadJPG and destroys the
    /// previous one whenever a new thumbnail replaces it.
    /// </summary>
    [HideInInspector]
    public Texture2D _PanoTex;

    public Text _ElapsedTime;

    /// <summary>
    /// Non-null only while a recording is running, so it doubles as the recording flag for
    /// starting, stopping, navigation guards and the offline handler.
    /// </summary>
    private CrudeElapsedTimer _Timer;

    public InputField _AutoTimeInput;

    public InputField _AutoIntervalInput;

    /// <summary>
    /// Screen sleep setting saved when recording starts, so stop and offline handling can restore
    /// it after NeverSleep.
    /// </summary>
    private int _SleepTimeout;

    /// <summary>
    /// Navigation queued while recording; OnStopRecordRsp runs it once and then clears it.
    /// </summary>
    private System.Action _NextNavigationAction;

    public GameObject _RTSPContent;

    public InputField _RTSPUrlInput;

    public InputField _FPSInput;

    public InputField _BITRATEInput;

    /// <summary>
    /// Measures how long the pointer has been held; set back to null as soon as the button is
    /// released, so each hold starts again from zero.
    /// </summary>
    private CrudeElapsedTimer _PressTimer;

    [HideInInspector]
    public ENUM_CAPTURE_STATE _CurrentCaptureState;

    public enum ENUM_CAPTURE_STATE
    {
        ECS_PHOTO,

        ECS_VIDEO
    }

    protected override void Awake()
    {
        base.Awake();
        _CurrentCaptureState = ENUM_CAPTURE_STATE.ECS_PHOTO;
        _ElapsedTime.gameObject.SetActive(false);
        // Restores the stream URL, FPS and bitrate last saved by OnRecordStart into the inputs.
        UIStateCacheServiceBase uiStateCacheService = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService();
        _RTSPUrlInput.text = uiStateCacheService._RTSPURL;
        _FPSInput.text = uiStateCacheService._FPS;
        _BITRATEInput.text = uiStateCacheService._Bitrate;
        _RTSPContent.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        _PreMediaGo.SetActive(false);
        // Searches inactive children too, because _PreMediaGo was deactivated on the line above.
        _PreMediaButton = _PreMediaGo.GetComponentInChildren<Button>(true);
        if ((bool)_PreMediaButton)
        {
            _PreMediaButton.onClick.AddListener(OnPreMedia);
        }
        RefreshPreMedia();
        _FootPage[0].isOn = true;
        SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _CaptureBtn.onClick.AddListener(OnCapture);
        _StartRecordBtn.onClick.AddListener(OnRecordStart);
        _StopRecordBtn.onClick.AddListener(OnRecordStop);
        _FootPage[0].onValueChanged.AddListener(OnToggleCaptureMode);
        _FootPage[1].onValueChanged.AddListener(OnToggleRecordMode);
        if ((bool)_PreMediaButton)
        {
            _PreMediaButton.onClick.AddListener(OnPreMedia);
        }
        Message.AddListener<RSP_GET_FILE_LIST_CMD>(OnRspPreMedia);
        Message.AddListener<RSP_SET_PHOTO_MODE_CMD>(OnSetPhotoModeRsp);
        Message.AddListener<RSP_SET_VIDEO_MODE_CMD>(OnSetVideoModeRsp);
        Message.AddListener<RSP_TAKE_PHOTO_CMD>(OnTakePhotoRsp);
        Message.AddListener<RSP_TIME_TAKE_PHOTO_CMD>(OnTimeTakePhotoRsp);
        Message.AddListener<RSP_RECORD_START_CMD>(OnStartRecordRsp);
        Message.AddListener<RSP_RECORD_STOP_CMD>(OnStopRecordRsp);
        Message.AddListener<N2C_OfflineError>(OnOffline);
        Message.AddListener<RSP_RECORD_STATUS_CMD>(OnRspRecordStatus);
        Message.AddListener<RSP_RECORD_TIME_CMD>(OnRspRecordTime);
        // The switch bar asks these callbacks whether a tab change may proceed; they return false
        // while recording, and OnDisable sets them to null so a hidden view no longer blocks
        // navigation.
        MonoSingleton<PISwitchBar>.Instance._FileSystemToggle._ToggleOverrideListener = OnToggleFileSystem;
        MonoSingleton<PISwitchBar>.Instance._SettingToggle._ToggleOverrideListener = OnToggleDeviceInfo;
    }

    protected override void OnDisable()
    {
        MonoSingleton<PISwitchBar>.Instance._FileSystemToggle._ToggleOverrideListener = null;
        MonoSingleton<PISwitchBar>.Instance._SettingToggle._ToggleOverrideListener = null;
        _FootPage[0].onValueChanged.RemoveListener(OnToggleCaptureMode);
        _FootPage[1].onValueChanged.RemoveListener(OnToggleRecordMode);
        _CaptureBtn.onClick.RemoveAllListeners();
        _StartRecordBtn.onClick.RemoveAllListeners();
        _StopRecordBtn.onClick.RemoveAllListeners();
        Message.RemoveListener<RSP_GET_FILE_LIST_CMD>(OnRspPreMedia);
        Message.RemoveListener<RSP_SET_PHOTO_MODE_CMD>(OnSetPhotoModeRsp);
        Message.RemoveListener<RSP_SET_VIDEO_MODE_CMD>(OnSetVideoModeRsp);
        Message.RemoveListener<N2C_OfflineError>(OnOffline);
        Message.RemoveListener<RSP_TAKE_PHOTO_CMD>(OnTakePhotoRsp);
        Message.RemoveListener<RSP_TIME_TAKE_PHOTO_CMD>(OnTimeTakePhotoRsp);
        Message.RemoveListener<RSP_RECORD_START_CMD>(OnStartRecordRsp);
        Message.RemoveListener<RSP_RECORD_STOP_CMD>(OnStopRecordRsp);
        Message.RemoveListener<RSP_RECORD_STATUS_CMD>(OnRspRecordStatus);
        Message.RemoveListener<RSP_RECORD_TIME_CMD>(OnRspRecordTime);
        if ((bool)_PreMediaButton)
        {
            _PreMediaButton.onClick.RemoveAllListeners();
        }
        base.OnDisable();
    }

    protected void Update()
    {
        // Runs every frame: checks for a long press that reveals the stream settings, then
        // advances the recording clock.
        LongPress();
        UpdateTimer();
    }

    private void UpdateTimer()
    {
        if (_Timer != null)
        {
            _Timer.Advance(Time.deltaTime);
            float elapsedTime = _Timer.ElapsedTime;
            // The cast applies before the division, so whole seconds are split; for example 125.7
            // s becomes 125, giving 2 minutes and 5 seconds, shown as "02:05".
            int minutes = (int)elapsedTime / 60;
            int seconds = (int)elapsedTime % 60;
            _ElapsedTime.text = $"{minutes:D2}:{seconds:D2}";
        }
    }

    private void OnToggleCaptureMode(bool b)
    {
        // Only the switch-on event acts, and only when the mode actually changes, so the
        // switch-off event from the other toggle sends nothing.
        if (b && _CurrentCaptureState != ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
            this.ControllerInstance<PICaptureCenterController>().ReqSetPhotoMode();
        }
    }

    private void OnToggleRecordMode(bool b)
    {
        if (b && _CurrentCaptureState != ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_VIDEO);
            this.ControllerInstance<PICaptureCenterController>().ReqSetVideoMode();
        }
    }

    private void OnCapture()
    {
        StartCoroutine(RealCapture());
    }

    /// <summary>
    /// Takes _AutoTimeInput as the number of shots and _AutoIntervalInput as the seconds between
    /// them; for example 3 and 2.0 shoot at about 0 s, 2 s and 4 s, then end after one final wait.
    /// Convert throws on text that is not a number, and zero or a negative count shoots nothing.
    /// </summary>
    private IEnumerator RealCapture()
    {
        int count = 0;
        int totaltime = System.Convert.ToInt32(_AutoTimeInput.text);
        float interval = System.Convert.ToSingle(_AutoIntervalInput.text);
        while (count < totaltime)
        {
            count++;
            CaptureOnce();
            yield return new WaitForSeconds(interval);
        }
    }

    private void CaptureOnce()
    {
        // Does nothing in video mode; in photo mode a timer value of 0 takes the photo at once,
        // otherwise the timer value is passed to a timed shot.
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            int timeCapture = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeCapture();
            if (timeCapture == 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, 0);
            }
            else
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, timeCapture);
            }
        }
    }

    private void OnRecordStart()
    {
        UIStateCacheServiceBase uiStateCacheService = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService();
        // The stream settings are saved to the shared cache on every press, even when no recording
        // is started, so Awake can reload them later.
        uiStateCacheService._RTSPURL = _RTSPUrlInput.text;
        uiStateCacheService._FPS = _FPSInput.text;
        uiStateCacheService._Bitrate = _BITRATEInput.text;
        _RTSPContent.SetActive(value: false);
        // Starts only in video mode and when no recording is running; the timer itself appears
        // later, when OnStartRecordRsp reports success.
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO && _Timer == null)
        {
            this.ControllerInstance<PICaptureCenterController>().ReqRecordStart();
            _SleepTimeout = Screen.sleepTimeout;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }

    private void OnRecordStop()
    {
        // A stop is ignored unless the recording has run for more than 2 seconds; it is also
        // ignored when no timer exists.
        if (_Timer != null && _Timer.ElapsedTime > 2f)
        {
            this.ControllerInstance<PICaptureCenterController>().ReqRecordStop();
            Screen.sleepTimeout = _SleepTimeout;
        }
    }

    private void OnSetPhotoModeRsp(RSP_SET_PHOTO_MODE_CMD msg)
    {
        if (msg._State == RSP_SET_PHOTO_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo_mode_succ"));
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

    private void OnRspRecordStatus(RSP_RECORD_STATUS_CMD msg)
    {
        int valueByCmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_RECORD_STATUS, 0);
    }

    private void OnRspRecordTime(RSP_RECORD_TIME_CMD msg)
    {
    }

    private void OnTakePhotoRsp(RSP_TAKE_PHOTO_CMD msg)
    {
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo"));
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        _PreMediaButton.enabled = false;
        // Calls the file-list handler directly, with a null message it never reads, to re-enable
        // the preview button and reload the newest photo.
        OnRspPreMedia(null);
    }

    private void OnTimeTakePhotoRsp(RSP_TIME_TAKE_PHOTO_CMD msg)
    {
        // A positive _Sec is a countdown that is written into the open message view's title; zero
        // means the timed shot finished, so the view is closed.
        if (msg._Sec > 0)
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.SetTitle(msg._Sec.ToString(), PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            return;
        }
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_photo_timer"));
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
    }

    private void OnStartRecordRsp(RSP_RECORD_START_CMD msg)
    {
        // A _Code of 0 is success; any other code is reported with the audio-permission message
        // and the recording layout is reset.
        if (msg._Code == 0)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_start"));
            SetRecording(b: true);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            _PreMediaGo.SetActive(value: false);
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_noaudio_auth"));
            SetRecording(b: false);
        }
    }

    private void OnStopRecordRsp(RSP_RECORD_STOP_CMD msg)
    {
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_finish"));
        SetRecording(b: false);
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        // Runs after the stop response, so navigation queued by the switch-bar guards only happens
        // once the device has confirmed that recording ended.
        if (_NextNavigationAction != null)
        {
            _NextNavigationAction();
            _NextNavigationAction = null;
        }
        _PreMediaButton.enabled = false;
        OnRspPreMedia(null);
    }

    /// <summary>
    /// Sets the mode and shows the controls for it: photo shows the capture button and photo
    /// settings, video shows start-record and video settings; stop-record stays hidden until
    /// SetRecording(true).
    /// </summary>
    private void SetCaptureState(ENUM_CAPTURE_STATE state)
    {
        _CurrentCaptureState = state;
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            _CaptureBtn.gameObject.SetActive(value: true);
            _StartRecordBtn.gameObject.SetActive(value: false);
            _StopRecordBtn.gameObject.SetActive(value: false);
            _PhotoSettingScrollView.gameObject.SetActive(value: true);
            _VideoSettingScrollView.gameObject.SetActive(value: false);
        }
        else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            _CaptureBtn.gameObject.SetActive(value: false);
            _StartRecordBtn.gameObject.SetActive(value: true);
            _StopRecordBtn.gameObject.SetActive(value: false);
            _PhotoSettingScrollView.gameObject.SetActive(value: false);
            _VideoSettingScrollView.gameObject.SetActive(value: true);
        }
    }

    private void OnOffline(N2C_OfflineError msg)
    {
        // If a recording was running when the connection dropped, asks for a stop, restores the
        // sleep setting and clears the recording layout before falling back to photo mode.
        if (_Timer != null)
        {
            this.ControllerInstance<PICaptureCenterController>().ReqRecordStop();
            Screen.sleepTimeout = _SleepTimeout;
            SetRecording(false);
        }
        SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
    }

    public void OnPreMedia()
    {
        RawFile.FileType fileType = RawFile.FileType.TYPE_PHOTO;
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            fileType = RawFile.FileType.TYPE_PHOTO;
        }
        else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            fileType = RawFile.FileType.TYPE_VIDEO;
        }
        // Reads the newest local files of the current mode's type; startIdx from the service
        // becomes the first item the player opens at.
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetLatestFile(RawFile.LocationFlags.Local, fileType, out List<RawFile> fileList, out int startIdx);
        if (fileList != null && fileList.Count > 0)
        {
            Message.Send(new C2C_Show_Player
            {
                _Files = fileList,
                _StartIndex = startIdx,
                _Loc = RawFile.LocationFlags.Local
            });
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_empty"));
        }
    }

    private void OnRspPreMedia(RSP_GET_FILE_LIST_CMD msg)
    {
        _PreMediaButton.enabled = true;
        RefreshPreMedia();
    }

    /// <summary>
    /// Rescans local storage, then asks for a thumbnail of the file at startIdx with this view as
    /// listener, so the image arrives later through OnThumbnailFileReady.
    /// </summary>
    private void RefreshPreMedia()
    {
        RawFile.FileType fileType = RawFile.FileType.TYPE_PHOTO;
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            fileType = RawFile.FileType.TYPE_PHOTO;
        }
        else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            fileType = RawFile.FileType.TYPE_VIDEO;
        }
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetLatestFile(RawFile.LocationFlags.Local, fileType, out List<RawFile> fileList, out int startIdx);
        // If the list is non-empty but startIdx is outside it, the preview is left unchanged; it
        // is hidden only when no file exists.
        if (fileList != null && fileList.Count > startIdx)
        {
            var rawFile = fileList[startIdx];
            rawFile._ThumbnailListener = this;
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, rawFile);
        }
        else if (fileList == null || fileList.Count == 0)
        {
            _PreMediaGo.SetActive(value: false);
        }
    }

    public void OnThumbnailFileReady(string url)
    {
        // The coroutine runs on the TimerManager object, so it keeps going if this view is
        // disabled while the load is in progress.
        MonoSingleton<TimerManager>.Instance.StartCoroutine(LoadJPG(url));
    }

    private IEnumerator LoadJPG(string url)
    {
        // Only the check at the start tests whether this view is active; a view that is already
        // hidden gets no new thumbnail.
        if (!gameObject.activeSelf)
        {
            yield break;
        }
        string wwwurl = "file:///" + url;
        WWW www = new WWW(wwwurl);
        while (!www.isDone)
        {
            // Polls for completion every 0.05 s instead of yielding the request.
            yield return new WaitForSeconds(0.05f);
        }
        if (string.IsNullOrEmpty(www.error))
        {
            // The 4x4 size is only a starting value; LoadImageIntoTexture replaces the size and
            // pixels with the decoded image.
            Texture2D texture2D = new Texture2D(4, 4, TextureFormat.RGB24, mipChain: true);
            www.LoadImageIntoTexture(texture2D);
            // Destroys the previous thumbnail before replacing the reference, since nothing else
            // frees textures created here.
            if (_PanoTex != null)
            {
                Object.Destroy(_PanoTex);
            }
            _PanoTex = texture2D;
            _PreMediaGo.GetComponentInChildren<RawImage>(true).texture = _PanoTex;
            _PreMediaGo.SetActive(value: true);
        }
    }

    /// <summary>
    /// True switches to the recording layout, starts the timer if none exists, disables the capture
    /// function bar and hides the mode toggles, so the mode cannot change mid-recording. False
    /// returns to the video layout, clears the timer and enables both again.
    /// </summary>
    private void SetRecording(bool b)
    {
        if (b)
        {
            _CaptureBtn.gameObject.SetActive(value: false);
            _StartRecordBtn.gameObject.SetActive(value: false);
            _StopRecordBtn.gameObject.SetActive(value: true);
            _ElapsedTime.gameObject.SetActive(value: true);
            if (_Timer == null)
            {
                // The 99999-second limit keeps the timer counting through any realistic recording.
                _Timer = new CrudeElapsedTimer(99999f);
            }
            Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(b: false);
            _FootPageContent.SetActive(value: false);
        }
        else
        {
            // The photo capture button stays hidden here as well, because recording only happens
            // in video mode.
            _CaptureBtn.gameObject.SetActive(value: false);
            _StartRecordBtn.gameObject.SetActive(value: true);
            _StopRecordBtn.gameObject.SetActive(value: false);
            _ElapsedTime.gameObject.SetActive(value: false);
            _Timer = null;
            Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(b: true);
            _FootPageContent.SetActive(value: true);
        }
    }

    private bool OnToggleCapture(bool b)
    {
        return false;
    }

    private bool OnToggleFileSystem(bool b)
    {
        if (_Timer != null)
        {
            string stringByName = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_record_navigation");
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(stringByName, delegate
            {
                OnRecordStop();
                _NextNavigationAction = (System.Action)System.Delegate.Combine(_NextNavigationAction, (System.Action)delegate
                {
                    Simple_Msg.Send<V2V_Show_FileSystem>();
                });
            }, delegate
            {
            }, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            // Returning false blocks the tab switch while the confirmation is shown; with no
            // recording, true lets it proceed.
            return false;
        }
        return true;
    }

    private bool OnToggleDeviceInfo(bool b)
    {
        // Same guard as OnToggleFileSystem, but the queued action opens the device-info view.
        if (_Timer != null)
        {
            string stringByName = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_record_navigation");
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(stringByName, delegate
            {
                OnRecordStop();
                _NextNavigationAction = (System.Action)System.Delegate.Combine(_NextNavigationAction, (System.Action)delegate
                {
                    Simple_Msg.Send<V2V_Show_DeviceInfo>();
                });
            }, delegate
            {
            }, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            return false;
        }
        return true;
    }

    private void LongPress()
    {
        // While the primary button or a touch is held, the first frame creates the press timer and
        // later frames advance it; once TimeOutCount is above 1 the stream settings panel is
        // shown. The panel stays open after release and is hidden again by OnRecordStart.
        if (Input.GetMouseButton(0))
        {
            if (_PressTimer == null)
            {
                _PressTimer = new CrudeElapsedTimer(1f);
            }
            else
            {
                _PressTimer.Advance(Time.deltaTime);
                if (_PressTimer.TimeOutCount > 1)
                {
                    _RTSPContent.SetActive(value: true);
                }
            }
        }
        else
        {
            _PressTimer = null;
        }
    }
}
