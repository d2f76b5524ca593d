/*
 * Drives a capture screen for one USB device with photo, video recording and RTSP streaming modes.
 * Footer toggles and SetCaptureState pick the mode and show its action button and settings list.
 * Button handlers send requests through PICaptureCenterController or HardwareInterfaceManager, and
 * replies come back through Message listeners that OnEnable adds and OnDisable removes. A running
 * session is marked by _Timer being non-null: SetRecording or SetRtsping create it when a start
 * reply succeeds and drop it when the session ends, and the start and stop handlers check it
 * before acting. The screen sleep timeout is saved when a start is requested and put back when the
 * session ends or fails.
 */
using UnityEngine;
using System.Collections;
using CoreFramework;
using UnityEngine.UI;
using HardwareInterface;

public class USBOneDeviceCaptureView : UIView
{
    /// <summary>
    /// Action buttons. Each branch of SetCaptureState, SetRecording and SetRtsping leaves exactly
    /// one of these five visible.
    /// </summary>
    public Button _CaptureBtn;
    public Button _StartRecordBtn;
    public Button _StopRecordBtn;
    public Button _StartRtspBtn;
    public Button _StopRtspBtn;

    public GameObject _FootPageContent;
    /// <summary>
    /// Footer mode toggles: index 0 switches to photo and index 1 to video. Start, OnEnable and
    /// OnDisable index them directly, so the list needs at least two entries.
    /// </summary>
    public System.Collections.Generic.List<Toggle> _FootPage;

    public GameObject _PhotoSettingScrollView;
    public GameObject _VideoSettingScrollView;
    public GameObject _RtspSettingScrollView;

    public Button _FileSystemBtn;
    /// <summary>
    /// Shows the session length as HH:MM:SS and is visible only while a recording or stream session
    /// runs.
    /// </summary>
    public Text _ElapsedTime;

    /// <summary>
    /// Non-null only while a session is shown as running. The start handlers refuse to act while it
    /// exists, and the stop handlers need it to exist.
    /// </summary>
    private CrudeElapsedTimer _Timer;
    /// <summary>
    /// Sleep timeout read when a start is requested and written back when the session stops or
    /// fails.
    /// </summary>
    private int _SleepTimeout;

    [HideInInspector]
    public ENUM_CAPTURE_STATE _CurrentCaptureState;

    /// <summary>
    /// Set for one second after a capture click, so further clicks in that window are dropped.
    /// </summary>
    private bool _bCapturing;


    override protected void Awake()
    {
        base.Awake();
        // Starting in photo mode means the isOn change in Start finds the state is already photo,
        // so OnToggleCaptureMode sends no mode request on first display.
        _CurrentCaptureState = ENUM_CAPTURE_STATE.ECS_PHOTO;
        _ElapsedTime.gameObject.SetActive(false);
    }

    // Use this for initialization
    override protected void Start()
    {
        base.Start();
        if (_FileSystemBtn)
        {
            _FileSystemBtn.onClick.AddListener(OnFileSystem);
        }
        // Setting isOn raises onValueChanged. The listener is already attached because OnEnable
        // runs before Start.
        _FootPage[0].isOn = true;
        SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
    }

    override protected void OnDestroy()
    {
        base.OnDestroy();
    }


    override protected void OnEnable()
    {
        base.OnEnable();
        _CaptureBtn.onClick.AddListener(OnCapture);
        _StartRecordBtn.onClick.AddListener(OnRecordStart);
        _StopRecordBtn.onClick.AddListener(OnRecordStop);
        _StartRtspBtn.onClick.AddListener(OnRtspStart);
        _StopRtspBtn.onClick.AddListener(OnRtspStop);
        _FootPage[0].onValueChanged.AddListener(OnToggleCaptureMode);
        _FootPage[1].onValueChanged.AddListener(OnToggleRecordMode);
        if (_FileSystemBtn)
        {
            _FileSystemBtn.onClick.AddListener(OnFileSystem);
        }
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
        Message.AddListener<RtmpStateMessage>(OnRecordException);

        // Keeps the action buttons from responding for the first second after every enable.
        StartCoroutine(DelayEnable());

        _bCapturing = false;
    }

    IEnumerator DelayEnable()
    {
        // Only the Button component is disabled, so the buttons stay visible but ignore clicks
        // until the wait ends.
        _CaptureBtn.enabled = false;
        _StartRecordBtn.enabled = false;
        _StopRecordBtn.enabled = false;
        _StartRtspBtn.enabled = false;
        _StopRtspBtn.enabled = false;

        yield return new WaitForSeconds(1.0f);
        _CaptureBtn.enabled = true;
        _StartRecordBtn.enabled = true;
        _StopRecordBtn.enabled = true;
        _StartRtspBtn.enabled = true;
        _StopRtspBtn.enabled = true;
    }

    override protected void OnDisable()
    {
        _FootPage[0].onValueChanged.RemoveListener(OnToggleCaptureMode);
        _FootPage[1].onValueChanged.RemoveListener(OnToggleRecordMode);
        _CaptureBtn.onClick.RemoveAllListeners();
        _StartRecordBtn.onClick.RemoveAllListeners();
        _StopRecordBtn.onClick.RemoveAllListeners();
        _StartRtspBtn.onClick.RemoveAllListeners();
        _StopRtspBtn.onClick.RemoveAllListeners();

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
        Message.RemoveListener<RtmpStateMessage>(OnRecordException);

        if (_FileSystemBtn)
        {
            _FileSystemBtn.onClick.RemoveAllListeners();
        }
        // A live _Timer means a session raised the sleep timeout, so the saved value is put back.
        if (_Timer != null)
        {
            Screen.sleepTimeout = _SleepTimeout;
        }
        // The stop requests run before SetRecording(false) and SetRtsping(false) because those
        // clear _Timer, and the stops require it. Each stop acts only in its own mode and only
        // after three seconds.
        OnRtspStop();
        OnRecordStop();
        SetRecording(false);
        SetRtsping(false);
        base.OnDisable();
    }

    protected void Update()
    {
        UpdateTimer();
    }

    /// <summary>
    /// Advances the session timer by the frame time and writes it to _ElapsedTime. It does nothing
    /// while no session runs.
    /// </summary>
    void UpdateTimer()
    {
        if (_Timer != null)
        {
            _Timer.Advance(Time.deltaTime);
            float fTime = _Timer.ElapsedTime;
            // The cast binds before the division. For example, 3725.6 seconds gives hour 3725/3600
            // = 1, minute (int)125.6/60 = 2 and second 3725 % 60 = 5, shown as 01:02:05.
            int hour = (int)fTime / 3600;
            int minute = (int)(fTime % 3600) / 60;
            int second = (int)fTime % 60;
            _ElapsedTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
        }
    }

    /// <summary>
    /// Acts only when the toggle turns on and the mode actually changes. The UI switches at once,
    /// and the device reply later only shows a toast in OnSetPhotoModeRsp.
    /// </summary>
    void OnToggleCaptureMode(bool b)
    {
        if (b && (_CurrentCaptureState != ENUM_CAPTURE_STATE.ECS_PHOTO))
        {
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
            
            ControllerInstance<PICaptureCenterController>().ReqSetPhotoMode();
        }
    }

    /// <summary>
    /// Same pattern as OnToggleCaptureMode, for video mode, with the reply handled in
    /// OnSetVideoModeRsp.
    /// </summary>
    void OnToggleRecordMode(bool b)
    {
        if (b && (_CurrentCaptureState != ENUM_CAPTURE_STATE.ECS_VIDEO))
        {
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_VIDEO);

            ControllerInstance<PICaptureCenterController>().ReqSetVideoMode();
        }
    }
    /// <summary>
    /// Same pattern for RTSP mode, with the reply handled in OnSetRtspModeRsp.
    /// </summary>
    void OnToggleRTSPMode(bool b)
    {
        if (b && (_CurrentCaptureState != ENUM_CAPTURE_STATE.ECS_RTSP))
        {
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_RTSP);

            ControllerInstance<PICaptureCenterController>().ReqSetRtspMode();
        }
    }

    /// <summary>
    /// Debounce window for OnCapture: the flag stays true for one second.
    /// </summary>
    IEnumerator CaptureWait()
    {
        _bCapturing = true;
        yield return new WaitForSeconds(1.0f);
        _bCapturing = false; 
    }

    /// <summary>
    /// Takes a photo only in photo mode. The debounce check and lock still run in every mode.
    /// </summary>
    void OnCapture()
    {
        if (_bCapturing)
        {
            return;
        }
        // StartCoroutine runs CaptureWait up to its first yield before returning, so _bCapturing
        // is already true when the request below goes out.
        StartCoroutine(CaptureWait());
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            // A cached value of 0 means an immediate photo. Any other value is sent as the delay
            // of a timed photo, whose countdown replies arrive in OnTimeTakePhotoRsp.
            int time =MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeCapture();
            if (time == 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, 0);
            }
            else
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, time);
            }
        }
    }

    void OnRecordStart()
    {
        ATrace.Log("OnRecordStart");
        // Acts only in video mode with no running session. The UI does not change here; it waits
        // for OnStartRecordRsp.
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO && _Timer == null)
        {
            ControllerInstance<PICaptureCenterController>().ReqRecordStart();
            // The current timeout is saved before forcing NeverSleep, so the stop and failure
            // paths can restore it.
            _SleepTimeout = Screen.sleepTimeout;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }
    void OnRecordStop()
    {
        // Needs a session older than three seconds, so a stop within the first three seconds is
        // ignored. The UI reset waits for OnStopRecordRsp.
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO&&_Timer!=null && _Timer.ElapsedTime > 3.0f)
        {
            ControllerInstance<PICaptureCenterController>().ReqRecordStop();
            Screen.sleepTimeout = _SleepTimeout;
        }
    }
    void OnRtspStart()
    {
        // Same pattern as OnRecordStart, for RTSP mode, with the UI waiting for OnStartRtspRsp.
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP && _Timer == null)
        {
            ControllerInstance<PICaptureCenterController>().ReqRtspStart();
            _SleepTimeout = Screen.sleepTimeout;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }
    void OnRtspStop()
    {
        // Same three-second rule as OnRecordStop. The UI reset waits for OnStopRtspRsp.
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP && _Timer != null && _Timer.ElapsedTime > 3.0f)
        {
            ControllerInstance<PICaptureCenterController>().ReqRtspStop();
            Screen.sleepTimeout = _SleepTimeout;
        }
    }

    /// <summary>
    /// Only reports the outcome. The mode was already switched by the toggle handler before the
    /// request was sent.
    /// </summary>
    void OnSetPhotoModeRsp(RSP_SET_PHOTO_MODE_CMD msg)
    {
        if (msg._State == RSP_SET_PHOTO_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            UIViewSingleton<PIToastView>.Instance.Show(LocalizationConfig.Instance.GetStringByName("capture_take_photo_mode_succ"));
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(LocalizationConfig.Instance.GetStringByName("capture_take_photo_mode_failed"));
        }
    }
    void OnSetVideoModeRsp(RSP_SET_VIDEO_MODE_CMD msg)
    {
        if (msg._State == RSP_SET_VIDEO_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            UIViewSingleton<PIToastView>.Instance.Show(LocalizationConfig.Instance.GetStringByName("capture_record_mode_succ"));
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(LocalizationConfig.Instance.GetStringByName("capture_record_mode_failed"));
        }
    }
    void OnSetRtspModeRsp(RSP_SET_RTSP_MODE_CMD msg)
    {
        if (msg._State == RSP_SET_RTSP_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            UIViewSingleton<PIToastView>.Instance.Show(LocalizationConfig.Instance.GetStringByName("setting_set_success"));
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(LocalizationConfig.Instance.GetStringByName("setting_set_failed"));
        }
    }

    void OnRspRecordStatus(RSP_RECORD_STATUS_CMD msg)
    {
        int status = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_RECORD_STATUS);
    }
    void OnRspRecordTime(RSP_RECORD_TIME_CMD msg)
    {
    }

    /// <summary>
    /// Both stops are tried, and only the one matching the current mode sends a request, and only
    /// for a session older than three seconds. The dialog's confirm callback does nothing.
    /// </summary>
    void OnRecordException(RtmpStateMessage msg)
    {
        OnRecordStop();
        OnRtspStop();
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(LocalizationConfig.Instance.GetStringByName("rtsp_error"), () => { }, null);
    }

    void OnTakePhotoRsp(HardwareInterface.RSP_TAKE_PHOTO_CMD msg)
    {
        UIViewSingleton<PIToastView>.Instance.Show(LocalizationConfig.Instance.GetStringByName("capture_take_photo"));
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
        _FileSystemBtn.enabled = true;
    }

    void OnTimeTakePhotoRsp(HardwareInterface.RSP_TIME_TAKE_PHOTO_CMD msg)
    {
        // A positive seconds value is a countdown and is shown as the dialog title. Zero or less
        // means the timed photo is done, so the dialog closes.
        if (msg._Sec > 0)
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.SetTitle(msg._Sec.ToString());
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(LocalizationConfig.Instance.GetStringByName("capture_functions_photo_timer"));
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
        }        
    }

    void OnStartRecordRsp(HardwareInterface.RSP_RECORD_START_CMD msg)
    {
        ATrace.Log("OnStartRecordRsp");
        // Code 0 means success. On any other code, the sleep timeout saved in OnRecordStart is
        // restored because no session began.
        if (msg._Code == 0)
        {
            SetRecording(true);
            UIViewSingleton<PIToastView>.Instance.Show(LocalizationConfig.Instance.GetStringByName("capture_record_start"));
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
        }
        else
        {
            SetRecording(false);
            Screen.sleepTimeout = _SleepTimeout;
        }
    }

    /// <summary>
    /// The finish toast and UI reset run for every stop reply; the reply's contents are not read.
    /// </summary>
    void OnStopRecordRsp(HardwareInterface.RSP_RECORD_STOP_CMD msg)
    {
        UIViewSingleton<PIToastView>.Instance.Show(LocalizationConfig.Instance.GetStringByName("capture_record_finish"));
        SetRecording(false);
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
    }

    /// <summary>
    /// Code 0 shows the streaming UI. Otherwise, the sleep timeout saved in OnRtspStart is
    /// restored.
    /// </summary>
    void OnStartRtspRsp(HardwareInterface.RSP_RTSP_START_CMD msg)
    {
        if (msg._Code == 0)
            SetRtsping(true);
        else
        {
            SetRtsping(false);
            Screen.sleepTimeout = _SleepTimeout;
        }
    }

    void OnStopRtspRsp(HardwareInterface.RSP_RTSP_STOP_CMD msg)
    {
        SetRtsping(false);
    }


    /// <summary>
    /// Shows only the chosen mode's start control and settings list. Stop buttons appear later,
    /// through SetRecording or SetRtsping.
    /// </summary>
    void SetCaptureState(ENUM_CAPTURE_STATE state)
    {
        _CurrentCaptureState = state;

        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            _CaptureBtn.gameObject.SetActive(true);
            _StartRecordBtn.gameObject.SetActive(false);
            _StopRecordBtn.gameObject.SetActive(false);
            _StartRtspBtn.gameObject.SetActive(false);
            _StopRtspBtn.gameObject.SetActive(false);
            _PhotoSettingScrollView.gameObject.SetActive(true);
            _VideoSettingScrollView.gameObject.SetActive(false);
            _RtspSettingScrollView.gameObject.SetActive(false);
        }
        else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            _CaptureBtn.gameObject.SetActive(false);
            _StartRecordBtn.gameObject.SetActive(true);
            _StopRecordBtn.gameObject.SetActive(false);
            _StartRtspBtn.gameObject.SetActive(false);
            _StopRtspBtn.gameObject.SetActive(false);
            _PhotoSettingScrollView.gameObject.SetActive(false);
            _VideoSettingScrollView.gameObject.SetActive(true);
            _RtspSettingScrollView.gameObject.SetActive(false);
        }
        else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
        {
            _CaptureBtn.gameObject.SetActive(false);
            _StartRecordBtn.gameObject.SetActive(false);
            _StopRecordBtn.gameObject.SetActive(false);
            _StartRtspBtn.gameObject.SetActive(true);
            _StopRtspBtn.gameObject.SetActive(false);
            _PhotoSettingScrollView.gameObject.SetActive(false);
            _VideoSettingScrollView.gameObject.SetActive(false);
            _RtspSettingScrollView.gameObject.SetActive(true);
        }
    }

    void OnOffline(N2C_OfflineError msg)
    {
        // The stops run in the current mode, then the session UI, timer and sleep timeout are
        // reset before the mode is forced to photo.
        OnRtspStop();
        OnRecordStop();
        // The timeout is restored here as well because the stops above skip it when the session is
        // under three seconds or belongs to the other mode.
        if (_Timer != null)
        {
            Screen.sleepTimeout = _SleepTimeout;
        }
        SetRecording(false);
        SetRtsping(false);
        SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
    }

    public void OnFileSystem()
    {
        // Only sends V2V_Show_FileSystem on the Simple_Msg channel; this view does not open the
        // file list itself.
        Simple_Msg.Send<V2V_Show_FileSystem>();
    }

    /// <summary>
    /// Acts only in RTSP mode; calls in any other mode change nothing. Turning on swaps in the stop
    /// button, shows the elapsed time, starts a timer if none exists, and disables the file system
    /// button, the capture function bar and the footer toggles. Turning off reverses all of this
    /// and drops the timer.
    /// </summary>
    void SetRtsping(bool b)
    {
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
        {
            if (b)
            {
                _CaptureBtn.gameObject.SetActive(false);
                _StartRecordBtn.gameObject.SetActive(false);
                _StopRecordBtn.gameObject.SetActive(false);
                _StartRtspBtn.gameObject.SetActive(false);
                _StopRtspBtn.gameObject.SetActive(true);

                _ElapsedTime.gameObject.SetActive(true);

                // An existing timer is kept, so a repeated success reply does not restart the
                // count.
                if (_Timer == null)
                {
                    _Timer = new CrudeElapsedTimer(99999);
                }

                _FileSystemBtn.enabled = false;

                Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(false);

                _FootPageContent.SetActive(false);

            }
            else
            {
                _CaptureBtn.gameObject.SetActive(false);
                _StartRecordBtn.gameObject.SetActive(false);
                _StopRecordBtn.gameObject.SetActive(false);
                _StartRtspBtn.gameObject.SetActive(true);
                _StopRtspBtn.gameObject.SetActive(false);

                _ElapsedTime.gameObject.SetActive(false);
                // Dropping the timer ends the session as far as the start and stop handlers can
                // tell.
                _Timer = null;
                _FileSystemBtn.enabled = true;

                Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(true);

                _FootPageContent.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same as SetRtsping, but for video mode, with the record buttons.
    /// </summary>
    void SetRecording(bool b)
    {
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            if (b)
            {
                _CaptureBtn.gameObject.SetActive(false);
                _StartRecordBtn.gameObject.SetActive(false);
                _StopRecordBtn.gameObject.SetActive(true);
                _StartRtspBtn.gameObject.SetActive(false);
                _StopRtspBtn.gameObject.SetActive(false);

                _ElapsedTime.gameObject.SetActive(true);

                if (_Timer == null)
                {
                    _Timer = new CrudeElapsedTimer(99999);
                }

                _FileSystemBtn.enabled = false;

                Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(false);

                _FootPageContent.SetActive(false);

            }
            else
            {
                _CaptureBtn.gameObject.SetActive(false);
                _StartRecordBtn.gameObject.SetActive(true);
                _StopRecordBtn.gameObject.SetActive(false);
                _StartRtspBtn.gameObject.SetActive(false);
                _StopRtspBtn.gameObject.SetActive(false);

                _ElapsedTime.gameObject.SetActive(false);
                _Timer = null;
                _FileSystemBtn.enabled = true;

                Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(true);

                _FootPageContent.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Asks the device to stop a session that has run longer than three seconds when the app quits.
    /// </summary>
    void OnApplicationQuit()
    {
        OnRecordStop();
        OnRtspStop();
    }

    /// <summary>
    /// The focus flag is not read, so both gaining and losing focus ask to stop a session that has
    /// run longer than three seconds.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        OnRecordStop();
        OnRtspStop();
    }

    /// <summary>
    /// Capture modes. ECS_PHOTO is set in Awake and forced again when the device goes offline.
    /// </summary>
    public enum ENUM_CAPTURE_STATE
    {
        ECS_PHOTO = 0,
        ECS_VIDEO = 1,
        ECS_RTSP = 2,
    }

}
