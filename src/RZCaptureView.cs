/*
 * Drives a remote capture device from one screen: it takes photos (immediately or on a countdown),
 * records video, and pushes a live stream to an rtmp URL, with the RTSP toggle choosing between
 * video mode and stream mode. Button clicks send requests through the capture controller or the
 * hardware manager, and the device's answers come back as CoreFramework messages whose handlers
 * call SetRecording or SetRtsping to switch buttons, start or clear the elapsed timer, and enable
 * or disable the capture function bar. A non-null _Timer is the view's sign that a recording or
 * stream is live: Update shows it as mm:ss, stop requests go out only after more than 3 seconds,
 * and switch-bar navigation is blocked until the user confirms. A confirmed navigation is queued
 * and runs only when the device's stop response arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CoreFramework;
using CustomExtension;
using System;
using HardwareInterface;

public class RZCaptureView : UIView
{
    /// <summary>
    /// Picks which of SetRecording and SetRtsping takes effect: each of them does nothing unless
    /// the current state is its own mode. Photo capture is available in both modes.
    /// </summary>
    public enum ENUM_CAPTURE_STATE
    {
        ECS_VIDEO,
        ECS_RTSP,
    };

    public Button _CaptureBtn;
    public Button _StartRecordBtn;
    public Button _StopRecordBtn;
    public Toggle _RtspToggle;
    public Button _StartRtspBtn;
    public Button _StopRtspBtn;
    public GameObject _PhotoSettingScrollView;
    public GameObject _VideoSettingScrollView;
    [HideInInspector]
    public Texture2D _PanoTex;
    public Text _ElapsedTime;
    /// <summary>
    /// Non-null exactly while a session is live from this view's side. SetRecording(true) or
    /// SetRtsping(true) creates it and the matching false call sets it back to null; start
    /// requests, the 3-second stop rule and the navigation guards all test it.
    /// </summary>
    private CrudeElapsedTimer _Timer;
    /// <summary>
    /// Screen.sleepTimeout as it was before a start forced NeverSleep. A stop or a failed start
    /// response writes it back.
    /// </summary>
    private int _SleepTimeout;
    /// <summary>
    /// Navigation queued by a confirmed leave dialog. It is added with +=, so two confirmations
    /// chain both actions, and it runs once and is cleared when a record-stop or stream-stop
    /// response arrives.
    /// </summary>
    private Action _NextNavigationAction;
    /// <summary>
    /// Set when the user asks to start a stream. The RTMP failure handlers act only while it is
    /// true, and SetRtsping(false) clears it.
    /// </summary>
    private bool _DoingRtsp = false;

    [HideInInspector]
    public ENUM_CAPTURE_STATE _CurrentCaptureState;
    #region [Base View]
    protected override void Awake()
    {
        base.Awake();

        // The elapsed-time label stays hidden until a start response makes a session live.
        _ElapsedTime.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Each listener added here is removed in OnDisable, so the view gets device messages only
    /// while it is enabled; keep the two lists in step when adding a message.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        _CaptureBtn.onClick.AddListener(OnCapture);
        _StartRecordBtn.onClick.AddListener(OnRecordStart);
        _StopRecordBtn.onClick.AddListener(OnRecordStop);

        CoreFramework.Message.AddListener<RSP_SET_PHOTO_MODE_CMD>(OnSetPhotoModeRsp);
        CoreFramework.Message.AddListener<RSP_SET_VIDEO_MODE_CMD>(OnSetVideoModeRsp);
        CoreFramework.Message.AddListener<RSP_TAKE_PHOTO_CMD>(OnTakePhotoRsp);
        CoreFramework.Message.AddListener<RSP_TIME_TAKE_PHOTO_CMD>(OnTimeTakePhotoRsp);
        CoreFramework.Message.AddListener<RSP_RECORD_START_CMD>(OnStartRecordRsp);
        CoreFramework.Message.AddListener<RSP_RECORD_STOP_CMD>(OnStopRecordRsp);

        CoreFramework.Message.AddListener<RSP_RTSP_START_CMD>(OnStartRtspRsp);
        CoreFramework.Message.AddListener<RSP_RTSP_STOP_CMD>(OnStopRtspRsp);
        CoreFramework.Message.AddListener<N2C_OfflineError>(OnOffline);
        CoreFramework.Message.AddListener<RSP_RECORD_STATUS_CMD>(OnRspRecordStatus);
        CoreFramework.Message.AddListener<RSP_RECORD_TIME_CMD>(OnRspRecordTime);

        CoreFramework.Message.AddListener<RtmpStateMessage>(OnRtmpStateException);

        _RtspToggle.onValueChanged.AddListener(OnToggleRtsp);
        _StartRtspBtn.onClick.AddListener(OnRtspStart);
        _StopRtspBtn.onClick.AddListener(OnRtspStop);

        // While this view is enabled, the switch bar's file-system and settings toggles go through
        // this view's guards, which return false to block the switch during a live session.
        // OnDisable sets both back to null.
        MonoSingleton<PISwitchBar>.Instance._FileSystemToggle._ToggleOverrideListener = OnToggleFileSystem;
        MonoSingleton<PISwitchBar>.Instance._SettingToggle._ToggleOverrideListener = OnToggleDeviceInfo;

        // Only when the device is online is the mode read from the toggle and the UI reset to that
        // mode's idle layout. The false call also clears _Timer, marks the cache as not recording
        // and re-enables the function bar.
        if (MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
        {
            if (_RtspToggle.isOn)
            {
                _CurrentCaptureState = ENUM_CAPTURE_STATE.ECS_RTSP;
                SetRtsping(false);
            }
            else
            {
                _CurrentCaptureState = ENUM_CAPTURE_STATE.ECS_VIDEO;
                SetRecording(false);
            }
        }
    }

    protected override void OnDisable()
    {
        // The switch-bar overrides are released first, so the bar no longer calls into this view
        // while it shuts down.
        MonoSingleton<PISwitchBar>.Instance._FileSystemToggle._ToggleOverrideListener = null;
        MonoSingleton<PISwitchBar>.Instance._SettingToggle._ToggleOverrideListener = null;

        _CaptureBtn.onClick.RemoveAllListeners();
        _StartRecordBtn.onClick.RemoveAllListeners();
        _StopRecordBtn.onClick.RemoveAllListeners();

        CoreFramework.Message.RemoveListener<RSP_SET_PHOTO_MODE_CMD>(OnSetPhotoModeRsp);
        CoreFramework.Message.RemoveListener<RSP_SET_VIDEO_MODE_CMD>(OnSetVideoModeRsp);
        CoreFramework.Message.RemoveListener<N2C_OfflineError>(OnOffline);
        CoreFramework.Message.RemoveListener<RSP_TAKE_PHOTO_CMD>(OnTakePhotoRsp);
        CoreFramework.Message.RemoveListener<RSP_TIME_TAKE_PHOTO_CMD>(OnTimeTakePhotoRsp);
        CoreFramework.Message.RemoveListener<RSP_RECORD_START_CMD>(OnStartRecordRsp);
        CoreFramework.Message.RemoveListener<RSP_RECORD_STOP_CMD>(OnStopRecordRsp);

        CoreFramework.Message.RemoveListener<RSP_RTSP_START_CMD>(OnStartRtspRsp);
        CoreFramework.Message.RemoveListener<RSP_RTSP_STOP_CMD>(OnStopRtspRsp);
        CoreFramework.Message.RemoveListener<RSP_RECORD_STATUS_CMD>(OnRspRecordStatus);
        CoreFramework.Message.RemoveListener<RSP_RECORD_TIME_CMD>(OnRspRecordTime);

        CoreFramework.Message.RemoveListener<RtmpStateMessage>(OnRtmpStateException);

        _RtspToggle.onValueChanged.RemoveListener(OnToggleRtsp);
        _StartRtspBtn.onClick.RemoveListener(OnRtspStart);
        _StopRtspBtn.onClick.RemoveListener(OnRtspStop);

        base.OnDisable();
    }

    protected void Update()
    {
        UpdateTimer();
    }

    /// <summary>
    /// The cast binds before the division, so whole seconds are split. For example, 125.7 s becomes
    /// 125, giving minute 2 and second 5, shown as "02:05". Minutes are not capped at 59.
    /// </summary>
    void UpdateTimer()
    {
        if (_Timer != null)
        {
            _Timer.Advance(Time.deltaTime);
            float elapsedTime = _Timer.ElapsedTime;
            int minute = (int)elapsedTime / 60;
            int second = (int)elapsedTime % 60;
            _ElapsedTime.text = string.Format("{0:D2}:{1:D2}", minute, second);
        }
    }
    #endregion
    /// <summary>
    /// True for one second after a photo request; OnCapture ignores clicks while it is set.
    /// </summary>
    private bool _bCapturing = false;
    /// <summary>
    /// Runs as a coroutine on this view, so it sets the flag, waits one second of scaled time and
    /// clears it.
    /// </summary>
    IEnumerator CaptureWait()
    {
        _bCapturing = true;
        yield return new WaitForSeconds(1);
        _bCapturing = false;
        yield break;
    }
    /// <summary>
    /// The file-view flag is set before the debounce check, so even an ignored click sets it. A
    /// countdown of 0 from the cache sends an immediate photo request; any other value sends a
    /// timed request carrying that many seconds. Either way a two-button dialog opens, which the
    /// photo response handlers close. Its OK button shows a warning toast, closes the dialog and
    /// sets _break on the device service's cached timed-photo command.
    /// </summary>
    void OnCapture()
    {
        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView = true;
        if (_bCapturing)
            return;
        StartCoroutine(CaptureWait());
        int sec = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeCapture();
        if (sec == 0)
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, 0);
        else
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, sec);

        MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(null,
            okCallback: () =>
            {
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_photo_timer_warning"));
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
                RSP_TIME_TAKE_PHOTO_CMD t = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_TIME_TAKE_PHOTO_CMD>();
                t._break = true;
            },
            cancelCallback: () =>
            {
            },
            switchPrefab: PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.TWO);
    }

    bool holdForInput = false;

    /// <summary>
    /// Acts only in video mode. The request goes out only when no timer exists, and the cache is
    /// marked as recording before the device answers. The timer itself appears only when
    /// OnStartRecordRsp reports success. The capture button is hidden even when no request is sent.
    /// </summary>
    void OnRecordStart()
    {
        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView = true;
        ATrace.Log("OnRecordStart");
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            if (null == _Timer)
            {
                this.ControllerInstance<PICaptureCenterController>().ReqRecordStart();
                _SleepTimeout = Screen.sleepTimeout;
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetRecording(true);
            }
            _CaptureBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A stop request goes out only when more than 3 seconds have passed. For example, at 2.5 s
    /// nothing is sent and the recording UI stays as it is, apart from the capture button being
    /// shown again. The UI reset happens later, in OnStopRecordRsp.
    /// </summary>
    void OnRecordStop()
    {
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            if (_Timer != null && _Timer.ElapsedTime > 3.0f)
            {
                this.ControllerInstance<PICaptureCenterController>().ReqRecordStop();
                Screen.sleepTimeout = _SleepTimeout;
                MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetRecording(false);
            }
            else
            {
            }
            _CaptureBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// While the cache reports a recording or a photo countdown, the change is undone by setting
    /// the toggle back through ChangeValuewithoutNotify, with this handler passed along. Otherwise
    /// a toast announces the mode and SetCaptureState switches the buttons.
    /// </summary>
    void OnToggleRtsp(bool isOn)
    {
        if (MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().CheckIsRecordingOrCountCapture())
        {
            bool inverse = !isOn;
            _RtspToggle.ChangeValuewithoutNotify<bool>(inverse, OnToggleRtsp);
        }
        else
        {
            if (isOn)
            {
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("caputre_rtsp_open"));
                SetCaptureState(ENUM_CAPTURE_STATE.ECS_RTSP);
            }
            else
            {
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("caputre_rtsp_close"));
                SetCaptureState(ENUM_CAPTURE_STATE.ECS_VIDEO);
            }
        }
    }

  /// <summary>
  /// Settles the race between the connectivity check and the 3-second dialog callback in
  /// OnRtspStart: whichever runs first sets this to false, and the other one then sees false and
  /// drops out.
  /// </summary>
  private bool checkingInternet = false;
  /// <summary>
  /// Result of the connectivity check. The dialog callback uses it when it runs after the check has
  /// finished.
  /// </summary>
  private bool isOnline = false;
    /// <summary>
    /// Acts only in stream mode, and sets _DoingRtsp before any check. If the check finishes first,
    /// online leads to the dialog being closed and OnCheckRTSPUrl running, and offline leads to the
    /// system Wi-Fi screen. If the dialog callback runs first, it also goes to the Wi-Fi screen.
    /// For example, a check that returns online after 1.2 s clears checkingInternet, so a later
    /// dialog callback sees isOnline true and returns.
    /// </summary>
    void OnRtspStart()
    {
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
        {
            _DoingRtsp = true;
            checkingInternet = true;
            StartCoroutine(MonoSingleton<PIShareManager>.Instance.CheckInternetConnection((startTime, online) =>
            {
                Debug.LogFormat("checkInternet ret: {0} elapse:{1}", online, Time.time - startTime);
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
                  MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
                  OnCheckRTSPUrl();
                }
                else
                {
                  MonoSingleton<PIShareManager>.Instance.JumpToSysWifi();
                }
            }));

            // Passed to Show together with the callback below; that callback logs itself as the
            // timeout path.
            float time = 3.0f;
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_share_check_internet"), () =>
            {
                Debug.LogFormat("timeout! checkingInternet:{0} holding:{1}", checkingInternet, holdForInput);
                if (!checkingInternet) {
                  Debug.LogFormat("timeout > checkOnline，drop timeout");
                  if (!isOnline) {
                    MonoSingleton<PIShareManager>.Instance.JumpToSysWifi();
                  }
                  return;
                }
                checkingInternet = false;
                Debug.Log("timeout < checkOnline, close checking");
                MonoSingleton<PIShareManager>.Instance.JumpToSysWifi();
                return;
            }, null, time, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
        }
    }

    void OnCheckRTSPUrl()
    {
        UIStateCacheServiceBase uiService = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService();

        if (string.IsNullOrEmpty(uiService._RTSPURL))
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_rtspurl_input"),
            okCallback: () =>
            {
            },
            cancelCallback: null,
            switchPrefab: PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
        }
        else
        {
            string url = uiService._RTSPURL;
            if (url.Contains("rtmp://"))
            {
                if (null == _Timer)
                {
                    this.ControllerInstance<PICaptureCenterController>().ReqRtspStart();
                    Debug.Log("Right RTSP Url,Start RTSP :" + url);
                    _SleepTimeout = Screen.sleepTimeout;
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetRecording(true);
                }
            }
            else
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_rtspurl_wrong"),
                okCallback: () =>
                {
                },
                cancelCallback: null,
                switchPrefab: PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

                Debug.Log("Error RTSP Url,Couldn't RTSP :" + url);
            }
        }
    }

    /// <summary>
    /// Uses the same rule as OnRecordStop: a stop is sent only with a timer older than 3 seconds.
    /// The stream UI is reset later, by OnStopRtspRsp.
    /// </summary>
    void OnRtspStop()
    {
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
        {
            if (_Timer != null && _Timer.ElapsedTime > 3.0f)
            {
                Debug.Log("_Timer.ElapsedTime" + _Timer.ElapsedTime);
                this.ControllerInstance<PICaptureCenterController>().ReqRtspStop();
                Debug.Log("ControllerInstance<PICaptureCenterController>().ReqRtspStop");
                Screen.sleepTimeout = _SleepTimeout;
                MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetRecording(false);
            }
            else
            {
            }
        }
    }

    /// <summary>
    /// Only a toast is shown; the capture state and buttons are left as they are.
    /// </summary>
    void OnSetPhotoModeRsp(RSP_SET_PHOTO_MODE_CMD msg)
    {
        if (msg._State == RSP_SET_PHOTO_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo_mode_succ"));
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo_mode_failed"));
        }
    }

    void OnSetVideoModeRsp(RSP_SET_VIDEO_MODE_CMD msg)
    {
        if (msg._State == RSP_SET_VIDEO_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_mode_succ"));
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_mode_failed"));
        }
    }
    /// <summary>
    /// 查询录像中
    /// </summary>
    void OnRspRecordStatus(RSP_RECORD_STATUS_CMD msg)
    {
        int status = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_RECORD_STATUS, 0);
    }

    void OnRspRecordTime(RSP_RECORD_TIME_CMD msg)
    {
    }

    /// <summary>
    /// Three failure states are handled, each only while _DoingRtsp is set. Clearing the flag first
    /// means a repeated failure message is ignored. Connect-failed and URL-error show the same
    /// connect-fail text, connect-abort shows the connect-lost text, and any other state is only
    /// logged.
    /// </summary>
    void OnRtmpStateException(RtmpStateMessage msg)
    {
        Debug.LogError("OnRtmpStateException:" + msg._State);
        if (msg._State == RtmpStateMessage.EnumRecordExceptionType.BRADANEX_PUSH_STATE_CONNECT_FAILED)
        {
            if (_DoingRtsp)
            {
                _DoingRtsp = false;
                // OnRtspStop runs before SetRtsping(false) clears _Timer, so that stop can pass
                // its timer check and send a stop request to the device from here.
                OnRtspStop();
                SetRtsping(false);
                string showMsg = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_rtspurl_connect_fail");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(showMsg,
  okCallback: () =>
  {
  },
  cancelCallback: null,
  switchPrefab: PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
        }
        else if (msg._State == RtmpStateMessage.EnumRecordExceptionType.BRADANEX_PUSH_STATE_URL_ERROR)
        {
            if (_DoingRtsp)
            {
                _DoingRtsp = false;
                OnRtspStop();
                SetRtsping(false);
                string showMsg = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_rtspurl_connect_fail");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(showMsg,
  okCallback: () =>
  {
  },
  cancelCallback: null,
  switchPrefab: PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
        }
        else if (msg._State == RtmpStateMessage.EnumRecordExceptionType.BRADANEX_PUSH_STATE_CONNECT_ABORT)
        {
            if (_DoingRtsp)
            {
                _DoingRtsp = false;
                OnRtspStop();
                SetRtsping(false);
                string showMsg = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_rtspurl_connect_lost");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(showMsg,
  okCallback: () =>
  {
  },
  cancelCallback: null,
  switchPrefab: PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
        }
    }

    /// <summary>
    /// SetRecording(false) changes things only in video mode. The Close call dismisses the dialog
    /// that OnCapture opened.
    /// </summary>
    void OnTakePhotoRsp(RSP_TAKE_PHOTO_CMD msg)
    {
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo"));
        SetRecording(false);
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
    }

    /// <summary>
    /// Each message with a positive _Sec puts that number in the capture dialog's title. A message
    /// with 0 or less ends the countdown: toast, video UI reset, dialog closed.
    /// </summary>
    void OnTimeTakePhotoRsp(RSP_TIME_TAKE_PHOTO_CMD msg)
    {
        if (msg._Sec > 0)
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.SetTitle(msg._Sec.ToString(), PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_photo_timer"));
            SetRecording(false);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        }
    }

    /// <summary>
    /// Code 0 means success, and SetRecording(true) creates the timer. Any other code resets the UI
    /// and restores the sleep timeout. Code -11 gets a dialog of the ECMV_WAITINGLOCK kind with
    /// time -1f, and other codes a toast with the same text. The Close at the end runs in every
    /// case and targets the ECMV_NONE kind.
    /// </summary>
    void OnStartRecordRsp(RSP_RECORD_START_CMD msg)
    {
        Debug.LogError("RSP_RECORD_START_CMD:" + msg._Code);
        if (msg._Code == 0)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_start"));
            SetRecording(true);
        }
        else
        {
            SetRecording(false);
            Screen.sleepTimeout = _SleepTimeout;

            if (msg._Code == -11)
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(
                    Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_noaudio_auth")
                , () =>
                {
                }, null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            else
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_noaudio_auth"));
        }
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
    }

    /// <summary>
    /// The finish toast shows only while the cache still says recording, and clearing it first
    /// means a repeated stop response shows the toast once. The queued navigation then runs once
    /// and is dropped.
    /// </summary>
    void OnStopRecordRsp(RSP_RECORD_STOP_CMD msg)
    {
        if (MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetRecording())
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetRecording(false);
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_finish"));
        }
        SetRecording(false);
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

        if (_NextNavigationAction != null)
        {
            _NextNavigationAction();
            _NextNavigationAction = null;
        }
    }

    /// <summary>
    /// Mirrors OnStartRecordRsp for the stream, including the -11 handling and the final Close
    /// call.
    /// </summary>
    void OnStartRtspRsp(RSP_RTSP_START_CMD msg)
    {
        Debug.LogError("RSP_RTSP_START_CMD:" + msg._Code);
        if (msg._Code == 0)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_start"));
            SetRtsping(true);
        }
        else
        {
            SetRtsping(false);
            Screen.sleepTimeout = _SleepTimeout;
            if (msg._Code == -11)
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(
                    Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_noaudio_auth")
                , () =>
                {
                }, null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            else
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_noaudio_auth"));
        }
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
    }

    /// <summary>
    /// Unlike the record stop, this shows no toast. It resets the stream UI, then runs and clears
    /// any queued navigation.
    /// </summary>
    void OnStopRtspRsp(RSP_RTSP_STOP_CMD msg)
    {
        SetRtsping(false);

        if (_NextNavigationAction != null)
        {
            _NextNavigationAction();
            _NextNavigationAction = null;
        }
    }

    /// <summary>
    /// Only sets button visibility for the idle layout of the new mode. It leaves _Timer, the cache
    /// and the function bar untouched.
    /// </summary>
    void SetCaptureState(ENUM_CAPTURE_STATE state)
    {
        _CurrentCaptureState = state;
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            _CaptureBtn.gameObject.SetActive(true);
            _StartRecordBtn.gameObject.SetActive(true);
            _StopRecordBtn.gameObject.SetActive(false);

            _StartRtspBtn.gameObject.SetActive(false);
            _StopRtspBtn.gameObject.SetActive(false);
        }
        else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
        {
            _CaptureBtn.gameObject.SetActive(true);
            _StartRecordBtn.gameObject.SetActive(false);
            _StopRecordBtn.gameObject.SetActive(false);

            _StartRtspBtn.gameObject.SetActive(true);
            _StopRtspBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Both stop methods are called, but each acts only in its own mode and past 3 seconds, so at
    /// most one stop request is sent.
    /// </summary>
    void OnOffline(N2C_OfflineError msg)
    {
        OnRecordStop();
        OnRtspStop();
    }

    /// <summary>
    /// Does nothing outside stream mode. true shows only the stop button and the timer label, keeps
    /// an existing timer so the elapsed time goes on counting, and disables the function bar. false
    /// restores the idle stream layout, drops the timer, re-enables the bar and clears _DoingRtsp.
    /// </summary>
    void SetRtsping(bool b)
    {
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetRecording(b);

            if (b)
            {
                _CaptureBtn.gameObject.SetActive(false);
                _StartRecordBtn.gameObject.SetActive(false);
                _StopRecordBtn.gameObject.SetActive(false);
                _StartRtspBtn.gameObject.SetActive(false);
                _StopRtspBtn.gameObject.SetActive(true);
                _ElapsedTime.gameObject.SetActive(true);

                if (null == _Timer)
                    _Timer = new CrudeElapsedTimer(99999f);

                Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(false);
            }
            else
            {
                _CaptureBtn.gameObject.SetActive(true);
                _StartRecordBtn.gameObject.SetActive(false);
                _StopRecordBtn.gameObject.SetActive(false);
                _StartRtspBtn.gameObject.SetActive(true);
                _StopRtspBtn.gameObject.SetActive(false);
                _ElapsedTime.gameObject.SetActive(false);
                _Timer = null;

                Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(true);

                _DoingRtsp = false;
            }
        }
    }

    /// <summary>
    /// The video counterpart of SetRtsping, acting only in video mode. Its false branch does not
    /// touch _DoingRtsp.
    /// </summary>
    void SetRecording(bool b)
    {
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetRecording(b);

            if (b)
            {
                _CaptureBtn.gameObject.SetActive(false);
                _StartRtspBtn.gameObject.SetActive(false);
                _StopRtspBtn.gameObject.SetActive(false);
                _StartRecordBtn.gameObject.SetActive(false);
                _StopRecordBtn.gameObject.SetActive(true);
                _ElapsedTime.gameObject.SetActive(true);

                if (null == _Timer)
                    _Timer = new CrudeElapsedTimer(99999f);

                Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(false);
            }
            else
            {
                _CaptureBtn.gameObject.SetActive(true);
                _StartRtspBtn.gameObject.SetActive(false);
                _StopRtspBtn.gameObject.SetActive(false);
                _StartRecordBtn.gameObject.SetActive(true);
                _StopRecordBtn.gameObject.SetActive(false);

                _ElapsedTime.gameObject.SetActive(false);
                _Timer = null;

                Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(true);
            }
        }
    }

    bool OnToggleCapture(bool b)
    {
        return false;
    }

    /// <summary>
    /// Returns true to let the switch happen when no session is live. Otherwise it shows a confirm
    /// dialog and returns false. OK sends the stop for the mode chosen by the toggle and queues the
    /// file-system view, which opens only when a stop response arrives; Cancel sets the switch bar
    /// back to index 0.
    /// </summary>
    bool OnToggleFileSystem(bool b)
    {
        if (null != _Timer)
        {
            string msg = string.Empty;
            if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
            {
                msg = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_record_navigation");
            }
            else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
            {
                msg = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_navigation");
            }
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(msg,
                okCallback: () =>
                {
                    if (_RtspToggle.isOn)
                        OnRtspStop();
                    else
                        OnRecordStop();

                    _NextNavigationAction += () =>
                    {
                        Simple_Msg.Send<V2V_Show_FileSystem>();
                    };
                },
                cancelCallback: () =>
                {
                    Message.Send<C2C_SetSwitchBar_Index>(new C2C_SetSwitchBar_Index { _Index = 0 });
                },
                switchPrefab: PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Works the same way as OnToggleFileSystem, but the queued action opens the device-info view.
    /// </summary>
    bool OnToggleDeviceInfo(bool b)
    {
        if (null != _Timer)
        {
            string msg = string.Empty;
            if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
            {
                msg = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_record_navigation");
            }
            else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_RTSP)
            {
                msg = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_live_navigation");
            }
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(msg,
                okCallback: () =>
                {
                    if (_RtspToggle.isOn)
                        OnRtspStop();
                    else
                        OnRecordStop();

                    _NextNavigationAction += () =>
                    {
                        Simple_Msg.Send<V2V_Show_DeviceInfo>();
                    };
                },
                cancelCallback: () =>
                {
                    Message.Send<C2C_SetSwitchBar_Index>(new C2C_SetSwitchBar_Index { _Index = 0 });
                },
                switchPrefab: PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sends the stop for the mode chosen by the toggle, subject to the same 3-second rule.
    /// </summary>
    void OnApplicationQuit()
    {
        if (_RtspToggle.isOn)
            OnRtspStop();
        else
            OnRecordStop();
    }

    /// <summary>
    /// The focus argument is not checked, so gaining and losing focus both send a stop request when
    /// a session has run for more than 3 seconds.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (_RtspToggle.isOn)
            OnRtspStop();
        else
            OnRecordStop();
    }
}
