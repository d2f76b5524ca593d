/*
 * Drives a capture screen for a connected camera device, switching between photo and video modes
 * and sending capture and record requests through HardwareInterfaceManager. A snap scroller,
 * footer toggles and two loop control items pick the mode, which is kept in _CurrentCaptureState
 * and selects both the requests sent and the file type used for the preview thumbnail. Device
 * responses arrive as messages whose handlers are registered in OnEnable and removed in OnDisable;
 * they show toasts, close countdown dialogs and call SetRecording. A non-null _Timer marks an
 * active recording and gates stopping and navigation away. After a photo or a stop, a file-list
 * request leads to OnRspPreMedia, then RefreshPreMedia, a thumbnail request, OnThumbnailFileReady
 * and finally LoadJPG, which puts the image on the preview button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

using CoreFramework;
using HardwareInterface;


public class PICaptureView:UIView, HardwareInterface.ThumbnailListener {
    public Button	_CaptureBtn;
    public Button	_StartRecordBtn;
    public Button	_StopRecordBtn;
    public LoopControlItem _CaptureLoopControlItem;
    public LoopControlItem _RecordLoopControlItem;
    public ScrollSnap _Snap;
    public List<Toggle> _FootPage;
    public GameObject _PhotoSettingScrollView;
    public GameObject _VideoSettingScrollView;
    public GameObject _PreMediaGo;
    /// <summary>
    /// Fetched in Start; stays null until then, so code that runs earlier has to check it.
    /// </summary>
    private Button _PreMediaButton;
    /// <summary>
    /// Holds the preview texture. This view creates it in LoadJPG and destroys the old one whenever
    /// a new one replaces it.
    /// </summary>
    [HideInInspector]
    public Texture2D _PanoTex;
    
    public Text		_ElapsedTime;
    /// <summary>
    /// Set only while recording: SetRecording(true) creates it and SetRecording(false) clears it.
    /// Other methods read non-null as "a recording is running".
    /// </summary>
    protected CrudeElapsedTimer _Timer;
    /// <summary>
    /// Navigation queued when the user leaves during a recording. OnStopRecordRsp runs it once and
    /// then clears it.
    /// </summary>
    protected Action _NextNavigationAction;
    
    [HideInInspector]
    public ENUM_CAPTURE_STATE _CurrentCaptureState;
    public enum ENUM_CAPTURE_STATE
    {
        ECS_PHOTO,
        ECS_VIDEO
    }

	/// <summary>
	/// InitUI is tied to the snap's own initialisation event, so the first mode is picked once the
	/// snap is ready. The preview and the elapsed-time label stay hidden until a recording or a
	/// thumbnail needs them.
	/// </summary>
	protected override void Awake () {
        base.Awake();
        _Snap.onInit += InitUI;
        _PreMediaGo.SetActive(false);
        _ElapsedTime.gameObject.SetActive(false);
	}
	
    protected override void Start()
    {
        base.Start();
        // Unity calls OnEnable before Start on the first activation, so _PreMediaButton is still
        // null in that first OnEnable and the listener is added here instead. On later re-enables,
        // OnEnable adds it again after OnDisable has removed all listeners.
        _PreMediaButton = _PreMediaGo.GetComponent<Button>();
        if (_PreMediaButton)
        {
            _PreMediaButton.onClick.AddListener(OnPreMedia);
        }
        Debug.Log("RefreshPreMedia!1");
        // Runs on TimerManager rather than on this view, so the delayed refresh still happens if
        // this view is disabled during the wait.
        TimerManager.Instance.StartCoroutine(WaitTimeForRef());
    }

    public IEnumerator WaitTimeForRef()
    {
        Debug.Log("WaitForTime:2s");
        yield return new WaitForSeconds(2f);
        RefreshPreMedia();
    }
	
	protected override void OnDestroy () {
        base.OnDestroy();
        // Paired with the subscription in Awake, which follows the object's lifetime rather than
        // enable and disable.
        _Snap.onInit -= InitUI;
	}
	
	protected override void OnEnable () {
		base.OnEnable();
		_CaptureBtn.onClick.AddListener(OnCapture);
		_StartRecordBtn.onClick.AddListener(OnRecordStart);
		_StopRecordBtn.onClick.AddListener(OnRecordStop);
        if (_PreMediaButton)
        {
            _PreMediaButton.onClick.AddListener(OnPreMedia);
        }
        _Snap.onCenter += OnCenter;
		
        Message.AddListener<RSP_GET_FILE_LIST_CMD>(OnRspPreMedia);
	    Message.AddListener<RSP_SET_PHOTO_MODE_CMD>(OnSetPhotoModeRsp);
	    Message.AddListener<RSP_SET_VIDEO_MODE_CMD>(OnSetVideoModeRsp);
        Message.AddListener<RSP_TAKE_PHOTO_CMD>(OnTakePhotoRsp);
        Message.AddListener<RSP_TIME_TAKE_PHOTO_CMD>(OnTimeTakePhotoRsp);
        Message.AddListener<RSP_NOTION_TAKE_PHOTO_CMD>(OnContinuousCapture);
        Message.AddListener<RSP_AUTO_TAKE_PHOTO_CMD>(OnAutoCapture);
        Message.AddListener<RSP_TIME_TAKE_VIDEO_CMD>(OnTimeTakeVideoRsp);
        Message.AddListener<RSP_RECORD_START_CMD>(OnStartRecordRsp);
        Message.AddListener<RSP_RECORD_STOP_CMD>(OnStopRecordRsp);
        Message.AddListener<N2C_OfflineError>(OnOffline);
        Message.AddListener<RSP_RECORD_STATUS_CMD>(OnRspRecordStatus);
        Message.AddListener<RSP_RECORD_TIME_CMD>(OnRspRecordTime);
        
        // While this view is enabled, it takes over the switch bar's file-system and settings
        // toggles, so leaving during a recording can be confirmed first. OnDisable hands them back
        // by setting them to null.
        MonoSingleton<PISwitchBar>.Instance._FileSystemToggle._ToggleOverrideListener = OnToggleFileSystem;
        MonoSingleton<PISwitchBar>.Instance._SettingToggle._ToggleOverrideListener = OnToggleDeviceInfo;

        if(_CaptureLoopControlItem)
        {
            _CaptureLoopControlItem._OnCenterEndCallback = OnCaptureCenterEnd;
        }
        
        if(_RecordLoopControlItem)
        {
            _RecordLoopControlItem._OnCenterEndCallback = OnRecordCenterEnd;
        }

        // On entry with a device online, a recording that is still running gets a stop request.
        // Otherwise the record controls are unlocked.
        if (MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
        {
            int status = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.RSP_RECORD_STATUS);
            if (status == (int)RSP_RECORD_STATUS_CMD.ENUM_RECORD_STATE.ERSE_PROGRESS)
            {
                this.ControllerInstance<PICaptureCenterController>().ReqRecordStop();
            }
            else
            {
                SetRecording(false);
            }
        }
        
	}

    /// <summary>
    /// Chooses the starting page from the device's stored video-mode value. Zero, or no connected
    /// device (which also gives 0), selects photo. Any other value selects video. For example,
    /// device null gives cmd 0, which leads to page 0 and ECS_PHOTO.
    /// </summary>
    protected virtual void InitUI()
    {
        int cmd;
        RawDevice device = HardwareInterfaceManager.Instance.GetConnectDevice();
        if (device != null)
        {
            cmd = device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE);
        }
        else
        {
            cmd = 0;
        }

        if (cmd==0)
        {
            _Snap.SetCenterIndex(0);
            _FootPage[0].isOn = true;
            _CurrentCaptureState = ENUM_CAPTURE_STATE.ECS_PHOTO;
            _PhotoSettingScrollView.SetActive(true);
            _VideoSettingScrollView.SetActive(false);
        }
        else
        {
            _Snap.SetCenterIndex(1);
            _FootPage[1].isOn = true;
            _CurrentCaptureState = ENUM_CAPTURE_STATE.ECS_VIDEO;
            _PhotoSettingScrollView.SetActive(false);
            _VideoSettingScrollView.SetActive(true);
        }

        // Starts with the record controls unlocked and no timer, whichever mode was chosen.
        SetRecording(false);
    }
	
    protected override void OnDisable () {
        MonoSingleton<PISwitchBar>.Instance._FileSystemToggle._ToggleOverrideListener = null;
		MonoSingleton<PISwitchBar>.Instance._SettingToggle._ToggleOverrideListener = null;
		// RemoveAllListeners drops every listener added from code on these buttons, not only the
		// ones OnEnable added.
		_CaptureBtn.onClick.RemoveAllListeners();
        _StartRecordBtn.onClick.RemoveAllListeners();
        _StopRecordBtn.onClick.RemoveAllListeners();
        Message.RemoveListener<RSP_GET_FILE_LIST_CMD>(OnRspPreMedia);
	    Message.RemoveListener<RSP_SET_PHOTO_MODE_CMD>(OnSetPhotoModeRsp);
	    Message.RemoveListener<RSP_SET_VIDEO_MODE_CMD>(OnSetVideoModeRsp);
	    Message.RemoveListener<N2C_OfflineError>(OnOffline);
        Message.RemoveListener<RSP_TAKE_PHOTO_CMD>(OnTakePhotoRsp);
        Message.RemoveListener<RSP_TIME_TAKE_PHOTO_CMD>(OnTimeTakePhotoRsp);
        Message.RemoveListener<RSP_NOTION_TAKE_PHOTO_CMD>(OnContinuousCapture);
        Message.RemoveListener<RSP_AUTO_TAKE_PHOTO_CMD>(OnAutoCapture);
        Message.RemoveListener<RSP_TIME_TAKE_VIDEO_CMD>(OnTimeTakeVideoRsp);
        Message.RemoveListener<RSP_RECORD_START_CMD>(OnStartRecordRsp);
        Message.RemoveListener<RSP_RECORD_STOP_CMD>(OnStopRecordRsp);
        Message.RemoveListener<RSP_RECORD_STATUS_CMD>(OnRspRecordStatus);
        Message.RemoveListener<RSP_RECORD_TIME_CMD>(OnRspRecordTime);
        // Reads the Button again instead of using _PreMediaButton, so this works even when Start
        // has not yet cached it.
        _PreMediaGo.GetComponent<Button>().onClick.RemoveAllListeners();
        if(_CaptureLoopControlItem)
        {
            _CaptureLoopControlItem._OnCenterEndCallback = null;
        }
        if(_RecordLoopControlItem)
        {
            _RecordLoopControlItem._OnCenterEndCallback = null;
        }
        _Snap.onCenter -= OnCenter;
        base.OnDisable();
	}
    
    protected void Update()
    {
        UpdateTimer();
    }

    private void UpdateTimer()
    {
        if(_Timer != null)
        {
            // The clock advances only while _Timer exists, that is only while recording. Example:
            // 125.7 seconds truncates to 125, giving 2 minutes and 5 seconds, shown as "02:05".
            // Past 99 minutes the minutes field simply grows to three digits.
            _Timer.Advance(Time.deltaTime);
            float et = _Timer.ElapsedTime;
            int nMinutes = ((int)et)/60;
            int nSeconds = ((int)et)%60;

            _ElapsedTime.text = string.Format("{0:D2}:{1:D2}", nMinutes, nSeconds);
        }
    }
    
    public virtual void OnCapture()
    {
        // The flag is set before the mode and card checks, so it is raised even when the card
        // check blocks the capture.
        HardwareInterfaceManager.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView = true;
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            // The card check uses the cached check-card result. When there is none, the capture
            // goes ahead without a check.
            RSP_CHECK_TF_CARD_CMD checkTfCard = HardwareInterfaceManager.Instance.GetRemoteDeviceService().GetCmd<RSP_CHECK_TF_CARD_CMD>();
            if (checkTfCard!=null)
            {
                if (checkTfCard.GetTotal() == 0 || checkTfCard.GetRemain() == 0 )
                {
                    string text = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_card_insert");
                    MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(text,() =>
                    {
                    },null,-1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

                    return;
                }
            }

            int timecapture = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeCapture();
            int timecon = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeCon();
            int auto = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetAutoCapture();
            UIStateCacheServiceBase.ENUM_CAPTURE_MODE mode = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode();

            // The three cached settings pick a single capture kind. With all three at zero, the
            // other modes are reset to 0 on the device before a plain photo is taken. When exactly
            // one setting is positive, only that command is sent. Any other combination falls to
            // the last branch and is treated as a timed photo.
            if(timecapture == 0 && timecon == 0 && auto == 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO,0);
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO,0);
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO,0);
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO,0);
            }
            else if (timecapture > 0 && timecon == 0 && auto == 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO,timecapture);
                // Opens an empty dialog that OnTimeTakePhotoRsp later fills with the seconds
                // remaining and closes when the count ends.
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(string.Empty, null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE,PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
            else if (timecapture == 0 && timecon > 0 && auto == 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO,timecon);
            }
            else if (timecapture == 0 && timecon == 0 && auto > 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO,auto);
            }
            else
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO,timecapture);
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(string.Empty, null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE,PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
        }
        else
        {
            // Pressing capture in video mode only switches the UI to photo and asks the device to
            // change mode. OnSetPhotoModeRsp confirms this, or shows a failure toast.
            _Snap.SetCenterIndex(0);
            _FootPage[0].isOn = true;
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
            this.ControllerInstance<PICaptureCenterController>().ReqSetPhotoMode();
        }
    }
    
    protected virtual void OnRecordStart()
    {
        HardwareInterfaceManager.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView = true;
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            
            RawDevice device = HardwareInterfaceManager.Instance.GetConnectDevice();
            Hashtable cartTf = device != null ? device.GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD) : null;
            // The video check matches the photo one: a zero total or zero remaining space blocks.
            // With no card result, the recording goes ahead unchecked. A missing "total" or
            // "remain" key gives null, which Convert.ToInt32 turns into 0.
            if (cartTf != null && (Convert.ToInt32(cartTf["total"]) == 0 || Convert.ToInt32(cartTf["remain"]) == 0))
            {
                string text = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_card_insert");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(text,() =>
                {
                },null,-1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

                return;
            }

            int timecapture = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeRecode();
            int loopend = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetLoopRecord();
            int laspe = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetLaspeRecord();
            UIStateCacheServiceBase.ENUM_RECORD_MODE mode = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentRecordMode();
            

            // Mirrors OnCapture. With all three at zero, the timed, duration and delay settings
            // are zeroed and a plain recording starts. When only the loop or only the lapse value
            // is positive, only its setting command is sent from here. Mixed values are treated as
            // a timed recording.
            if (timecapture == 0 && loopend == 0 && laspe == 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_VIDEO,0);
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION,0);
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME,0);
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_START,0);
            }
            else if (timecapture > 0 && loopend == 0 && laspe == 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_VIDEO,timecapture);
                // Countdown dialog. OnTimeTakeVideoRsp updates its title and closes it once the
                // timed recording starts or ends.
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(string.Empty, null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE,PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
            else if (timecapture == 0 && loopend > 0 && laspe == 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION,loopend);
            }
            else if (timecapture == 0 && loopend == 0 && laspe > 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME,laspe);
            }
            else
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_VIDEO,timecapture);
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(string.Empty, null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE,PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
        }
        else
        {
            // Pressing record in photo mode only switches to video. It takes a second press, after
            // the mode change, to start recording.
            _Snap.SetCenterIndex(1);
            _FootPage[1].isOn = true;
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_VIDEO);
            this.ControllerInstance<PICaptureCenterController>().ReqSetVideoMode();
        }
    }
    
    public void OnRecordStop()
    {
        // A stop is requested only when the recording has run for more than 2 seconds. An earlier
        // press, or a press with no timer, does nothing.
        if( _Timer != null && _Timer.ElapsedTime > 2)
        {
            this.ControllerInstance<PICaptureCenterController>().ReqRecordStop();
        }
    }
    
    /// <summary>
    /// Called by the loop control items when centering finishes. These request the mode without
    /// changing _CurrentCaptureState here; the response handlers set it on success.
    /// </summary>
    private void OnCaptureCenterEnd()
    {
        this.ControllerInstance<PICaptureCenterController>().ReqSetPhotoMode();
    }
    
    private void OnRecordCenterEnd()
    {
        this.ControllerInstance<PICaptureCenterController>().ReqSetVideoMode();
    }
    
    protected virtual void OnSetPhotoModeRsp(RSP_SET_PHOTO_MODE_CMD msg)
    {
        if(msg._State == RSP_SET_PHOTO_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo_mode_succ"));
            // RefreshPreMedia runs before SetCaptureState, so it takes its file type from the
            // state already in place. OnCapture and OnCenter set that state before they send the
            // request.
            RefreshPreMedia();
            _Snap.SetCenterIndex(0);
            _FootPage[0].isOn = true;
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo_mode_failed"));
        }
    }

    protected virtual void OnSetVideoModeRsp(RSP_SET_VIDEO_MODE_CMD msg)
    {
        if(msg._State == RSP_SET_VIDEO_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_mode_succ"));
            RefreshPreMedia();
            _Snap.SetCenterIndex(1);
            _FootPage[1].isOn = true;
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_VIDEO);
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_mode_failed"));
        }
    }

    private void OnRspRecordStatus(RSP_RECORD_STATUS_CMD msg)
    {
        int status = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.RSP_RECORD_STATUS);
    }

    private void OnRspRecordTime(RSP_RECORD_TIME_CMD msg)
    {
    }

    private void OnTakePhotoRsp(RSP_TAKE_PHOTO_CMD msg)
    {
        if(msg._Success)
        {
            // The toast and unlock happen only when the cached capture mode is CMT_NULL. The
            // file-list refresh below happens on every successful photo.
            if(MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode() == UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NULL)
            {
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo"));
                SetRecording(false);
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            }

            MonoSingleton<TimerManager>.Instance.StartCoroutine(WaitTime());
            // Disables only the Button component, so the preview ignores clicks until
            // OnRspPreMedia enables it again.
            _PreMediaButton.enabled = false;
        }
    }

    private IEnumerator WaitTime()
    {
        // Waits half a second before asking for the file list. It runs on TimerManager, so
        // disabling this view does not cancel it.
        yield return new WaitForSeconds(0.5f);
        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
    }

    private void OnTimeTakePhotoRsp(RSP_TIME_TAKE_PHOTO_CMD msg)
    {
        
        // A positive value is a countdown tick shown as the dialog title. Zero or below means the
        // timed photo has been taken.
        if(msg._Sec > 0)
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
    /// Every response is treated as the end of continuous shooting, and the preview is refreshed
    /// the same way as after a single photo.
    /// </summary>
    private void OnContinuousCapture(RSP_NOTION_TAKE_PHOTO_CMD msg)
    {
		UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_photo_con"));
        SetRecording(false);
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

        MonoSingleton<TimerManager>.Instance.StartCoroutine(WaitTime());
        _PreMediaButton.enabled = false;
    }

    private void OnAutoCapture(RSP_AUTO_TAKE_PHOTO_CMD msg)
    {
        // The dialog is closed first. A positive _Sec is then shown as a bare number toast, and
        // anything else gives the finished message.
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

        if(msg._Sec > 0)
        {
            UIViewSingleton<PIToastView>.Instance.Show(msg._Sec.ToString());
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_photo_auto"));
        }
    }

    private void OnTimeTakeVideoRsp(RSP_TIME_TAKE_VIDEO_CMD msg)
    {
        // countIn ticks the countdown, countStart enters the recording state, and countEnd leaves
        // it. Any other state is ignored.
        if (msg._currentstate == RSP_TIME_TAKE_VIDEO_CMD.ENUM_STATE.countIn)
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.SetTitle(msg._Sec.ToString(), PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        }
        else if (msg._currentstate == RSP_TIME_TAKE_VIDEO_CMD.ENUM_STATE.countStart)
        {
			UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_start"));
            SetRecording(true);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        }
        else if (msg._currentstate == RSP_TIME_TAKE_VIDEO_CMD.ENUM_STATE.countEnd)
        {
			UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_finish"));
            SetRecording(false);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
			msg._CountDown = msg._CountValue;
        }
    }

    private void OnStartRecordRsp(RSP_RECORD_START_CMD msg)
    {
		UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_start"));
        SetRecording(true);
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        // The preview is hidden while recording. OnStopRecordRsp shows it again.
        _PreMediaGo.SetActive(false);
        // Copies the recording flag into the shared cache service, so code outside this view can
        // read it.
        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetRecording(true);
    }

    private void OnStopRecordRsp(RSP_RECORD_STOP_CMD msg)
    {
		UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_finish"));
        SetRecording(false);
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        // Runs navigation queued by OnToggleFileSystem or OnToggleDeviceInfo, then clears it so a
        // later stop does not navigate again.
        if (_NextNavigationAction != null)
        {
            _NextNavigationAction();
            _NextNavigationAction = null;
        }
        // Asks for the new file list. The preview button stays disabled until OnRspPreMedia
        // enables it and refreshes the thumbnail.
        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
        _PreMediaButton.enabled = false;
        _PreMediaGo.SetActive(true);
        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetRecording(false);
    }
    
    /// <summary>
    /// Only records the mode and swaps the settings panels. Callers move the snap, set the footer
    /// and send the mode request themselves.
    /// </summary>
    public void SetCaptureState(ENUM_CAPTURE_STATE state)
    {
        this._CurrentCaptureState = state;
        if(_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            _PhotoSettingScrollView.gameObject.SetActive(true);
            _VideoSettingScrollView.gameObject.SetActive(false);
        }
        else if(_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            _PhotoSettingScrollView.gameObject.SetActive(false);
            _VideoSettingScrollView.gameObject.SetActive(true);
        }
    }
    
    private void OnOffline(N2C_OfflineError msg)
    {
        // Unlocks the UI locally at once, then still asks the controller to stop the recording.
        SetRecording(false);
        this.ControllerInstance<PICaptureCenterController>().ReqRecordStop();
    }
    
    private void OnCenter(GameObject obj, int index)
    {
        // The mode request is sent and the UI switched without waiting for the response. Indexes
        // other than 0 and 1 do nothing.
        if (index == 0)
        {
            this.ControllerInstance<PICaptureCenterController>().ReqSetPhotoMode();
            _FootPage[0].isOn = true;
            SetRecording(false);
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
        }
        else if (index == 1)
        {
            this.ControllerInstance<PICaptureCenterController>().ReqSetVideoMode();
            _FootPage[1].isOn = true;
            SetRecording(false);
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_VIDEO);
        }
    }
    
    public void OnPreMedia()
    {
        HardwareInterface.RawFile.FileType t = HardwareInterface.RawFile.FileType.TYPE_PHOTO;
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            t = HardwareInterface.RawFile.FileType.TYPE_PHOTO;
        }
        else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            t = HardwareInterface.RawFile.FileType.TYPE_VIDEO;
        }
        List<RawFile> files = null;
        int si;
        // GetLatestFile returns the remote files of the current mode's type plus a start index,
        // and the player opens at that index.
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetLatestFile(RawFile.LocationFlags.Remote, t, out files, out si);
        if (files != null && files.Count > 0)
        {
            Message.Send<C2C_Show_Player>(new C2C_Show_Player(){_Files = files, _StartIndex= si, _Loc = HardwareInterface.RawFile.LocationFlags.Remote});
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_empty"));
        }
    }

    /// <summary>
    /// Answers the file-list request from WaitTime and OnStopRecordRsp: it enables the preview
    /// button again and loads the newest thumbnail.
    /// </summary>
    private void OnRspPreMedia(RSP_GET_FILE_LIST_CMD msg)
    {
        _PreMediaButton.enabled = true;
        RefreshPreMedia();
    }

    public void RefreshPreMedia()
    {
        Debug.Log("RefreshPreMedia!2");
        HardwareInterface.RawFile.FileType t = HardwareInterface.RawFile.FileType.TYPE_PHOTO;
        if(_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            t = HardwareInterface.RawFile.FileType.TYPE_PHOTO;
        }
        else if(_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            t = HardwareInterface.RawFile.FileType.TYPE_VIDEO;
        }
        List<RawFile> files = null;
        int si;
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetLatestFile(RawFile.LocationFlags.Remote, t, out files, out si);
        
        // Requests the thumbnail only when si points inside the list. With no files the preview is
        // hidden. If files exist but si is out of range, for example 3 files with si = 3, nothing
        // changes.
        if(files != null && files.Count > si)
        {
            RawFile f = files[si];
            Debug.Log("RefreshPreMedia!3");
            // Registers this view as the file's thumbnail listener, so OnThumbnailFileReady gets
            // the local path when the thumbnail is ready.
            f._ThumbnailListener = this;
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, f);
        }
        else
        {
            if(files == null || files.Count == 0)
            {
                _PreMediaGo.SetActive(false);
            }
        }
    }

    public void OnThumbnailFileReady(string url)
    {
        MonoSingleton<TimerManager>.Instance.StartCoroutine(LoadJPG(url));
    }
    
    private IEnumerator LoadJPG(string url)
    {
        // The coroutine belongs to TimerManager, so it checks on its own that this view's object
        // is still active before loading.
        if (!gameObject.activeSelf) yield break;
        string wwwurl = "file:///" + url;
        WWW www = new WWW(wwwurl);
        while (!www.isDone)
        {
            // Polls the load every 0.05 seconds instead of yielding the WWW directly.
            yield return new WaitForSeconds(0.05f);
        }
        
        if (string.IsNullOrEmpty(www.error))
        {
			// The 4x4 size is only a starting size, because LoadImageIntoTexture resizes the
			// texture to fit the image. On error nothing changes and the old thumbnail stays.
			Texture2D t2d1 = new Texture2D(4, 4, TextureFormat.RGB24, true);
            www.LoadImageIntoTexture(t2d1);
            if(_PanoTex != null)
            {
                // The previous texture is destroyed, because Unity textures are native objects
                // that are not freed just by dropping the reference.
                GameObject.Destroy(_PanoTex);
            }
            _PanoTex = t2d1;
            _PreMediaGo.GetComponent<RawImage>().texture = _PanoTex;
        }
    }
    
    public void SetRecording(bool b)
    {
        if (b)
        {
            _StartRecordBtn.gameObject.SetActive(false);
            _StopRecordBtn.gameObject.SetActive(true);
            _ElapsedTime.gameObject.SetActive(true);
            // The timer is created only when none exists, so repeated SetRecording(true) calls
            // keep the running time.
            if(_Timer == null)
            {
                _Timer = new CrudeElapsedTimer(99999.0f);
            }
            
            // While recording, the snap's scrolling, the snap itself and the capture button are
            // disabled, and a message disables the capture function bar so the mode cannot change.
            _Snap.gameObject.GetComponent<ScrollRect>().enabled = false;
            _Snap.enabled = false;
            _CaptureBtn.enabled = false;
            CoreFramework.Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(false);
        }
        else
        {
            _StartRecordBtn.gameObject.SetActive(true);
            _StopRecordBtn.gameObject.SetActive(false);
            _ElapsedTime.gameObject.SetActive(false);
            // Clearing the timer is what ends the "recording" state for OnRecordStop and the
            // toggle handlers.
            _Timer = null;

            _Snap.gameObject.GetComponent<ScrollRect>().enabled = true;
            _Snap.enabled = true;
            _CaptureBtn.enabled = true;
            CoreFramework.Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(true);
        }
    }

    private bool OnToggleCapture(bool b)
    {
        if (_Timer != null)
        {
            return false;
        }
        else
        {
            return false;
        }
    }
    
    /// <summary>
    /// When not recording, it returns true. During a recording it returns false and asks for
    /// confirmation. Confirming calls OnRecordStop and queues the file-system view for
    /// OnStopRecordRsp. Cancelling sends V2V_Show_CaptureCenter.
    /// </summary>
    private bool OnToggleFileSystem(bool b)
    {
        if (_Timer != null)
        {
            string text = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_record_navigation");
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(text, () => 
            {	
                OnRecordStop();
                // If the recording has run 2 seconds or less, OnRecordStop sends nothing, so this
                // queued navigation waits for a later stop response. Each confirm adds another
                // action, because of +=.
                _NextNavigationAction += () =>
                {
                    Simple_Msg.Send<V2V_Show_FileSystem>();
                };
            }, () => 
            {
                Simple_Msg.Send<V2V_Show_CaptureCenter>();
            },-1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            return false;
        }
        else
        {
            return true;
        }
    }
    
    /// <summary>
    /// Same flow as OnToggleFileSystem, but the navigation queued after the stop goes to the device
    /// info view.
    /// </summary>
    private bool OnToggleDeviceInfo(bool b)
    {
        if (_Timer != null)
        {
            string text = Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_record_navigation");
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(text, () => 
            {
                OnRecordStop();
                _NextNavigationAction += () =>
                {
                    Simple_Msg.Send<V2V_Show_DeviceInfo>();
                };
            }, () => 
            {
                Simple_Msg.Send<V2V_Show_CaptureCenter>();
            },-1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            return false;
        }
        else
        {
            return true;
        }
    }
}
