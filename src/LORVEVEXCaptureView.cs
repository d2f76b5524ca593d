/*
 * Runs a remote camera's capture screen, switching between photo and video on a two-page snap
 * scroller and sending take-photo, record-start and record-stop commands through
 * HardwareInterfaceManager. Device responses come back as CoreFramework.Message events; the
 * listeners are added in OnEnable and removed in OnDisable. Most requests open an empty blocking
 * confirm view (ECMV_NONE), and the matching response handler closes it. _CurrentCaptureState
 * decides what the buttons do and which file type the thumbnail shows, while the UI state cache
 * service holds the recording and count-capture flags that gate input. After a capture or a record
 * stop, a file-list request leads to RefreshPreMedia and a thumbnail loaded by LoadJPG.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using CoreFramework;
using System;

/// <summary>
/// Implements ThumbnailListener so that RefreshPreMedia can register this view on the latest file
/// and get OnThumbnailFileReady when the thumbnail is on disk.
/// </summary>
public class LORVEVEXCaptureView : UIView, HardwareInterface.ThumbnailListener
{
    /// <summary>
    /// In photo state this button sends a take-photo request; in video state it only switches the
    /// screen to photo mode. SetRecording disables it while a recording runs.
    /// </summary>
    public Button _CaptureBtn;

    /// <summary>
    /// 录制开始按钮
    /// </summary>
    public Button _StartRecordBtn;

    /// <summary>
    /// 录制停止按钮
    /// </summary>
    public Button _StopRecordBtn;

    /// <summary>
    /// The _OnCenterEndCallback of each of these items is set in OnEnable to request photo or video
    /// mode and cleared in OnDisable; either item may be left unassigned.
    /// </summary>
    public LoopControlItem _CaptureLoopControlItem;
    public LoopControlItem _RecordLoopControlItem;

    /// <summary>
    /// Page 0 is photo and page 1 is video. onInit runs InitUI and onCenter runs OnCenter. The snap
    /// and its ScrollRect are disabled while recording so the page can't change mid-record.
    /// </summary>
    public ScrollSnap _Snap;
    /// <summary>
    /// Indexed as 0 and 1 to match the snap pages, so the list needs at least two toggles.
    /// </summary>
    public List<Toggle> _FootPage;
    public GameObject _PhotoSettingScrollView;
    public GameObject _VideoSettingScrollView;

    /// <summary>
    /// Thumbnail of the latest remote file. It must carry a Button (looked up in Start and
    /// OnDisable) and a RawImage (set in LoadJPG). It stays hidden until RefreshPreMedia finds a
    /// file or a record stop completes.
    /// </summary>
    public GameObject _PreMediaGo;
    /// <summary>
    /// Disabled while a file-list request is pending and re-enabled by OnRspPreMedia, so the player
    /// can't open on a stale list.
    /// </summary>
    private Button _PreMediaButton;

    /// <summary>
    /// The texture shown on the thumbnail. LoadJPG destroys the previous one before replacing it,
    /// so this view owns it.
    /// </summary>
    [HideInInspector]
    public Texture2D _PanoTex;

    /// <summary>
    /// 已录制时长
    /// </summary>
    public Text _ElapsedTime;

    /// <summary>
    /// Static, so it is shared by every instance and survives the view being rebuilt. OnAutoCapture
    /// flips it on each matching response: odd responses start the countdown and even ones stop it.
    /// </summary>
    private static bool _AutoSwitch = false;

    public enum ENUM_CAPTURE_STATE
    {
        ECS_PHOTO = 0, // 拍照
        ECS_VIDEO, // 录像
    }

    /// <summary>
    /// Non-null only between SetRecording(true) and SetRecording(false). Update advances it each
    /// frame, and OnRecordStop reads its elapsed time.
    /// </summary>
    protected CrudeElapsedTimer _Timer;

    /// <summary>
    /// Run once, then cleared, when a record-stop response arrives, so a navigation can wait until
    /// the recording has really ended.
    /// </summary>
    protected System.Action _NextNavigationAction;

    /// <summary>
    /// Set by InitUI and SetCaptureState. It selects what the capture and record buttons do and
    /// whether photos or videos are looked up for the thumbnail and the player.
    /// </summary>
    [HideInInspector]
    public ENUM_CAPTURE_STATE _CurrentCaptureState = ENUM_CAPTURE_STATE.ECS_PHOTO;

    /// <summary>
    /// InitUI is subscribed here rather than in OnEnable, so it stays attached across disable and
    /// enable and is removed only in OnDestroy.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _Snap.onInit += InitUI;

        _PreMediaGo.SetActive(false);
        _ElapsedTime.gameObject.SetActive(false);
    }

    /// <summary>
    /// On first activation Unity runs OnEnable before Start, while _PreMediaButton is still null,
    /// so OnEnable skips the thumbnail listener and it is added here. On later enables OnEnable
    /// adds it, and OnDisable removes it again.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        _PreMediaButton = _PreMediaGo.GetComponent<Button>();
        if (_PreMediaButton)
        {
            _PreMediaButton.onClick.AddListener(OnPreMedia);
        }

        // Shows the newest cached file of the current type, if any, before any file-list response
        // has arrived.
        RefreshPreMedia();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _Snap.onInit -= InitUI;
    }

    /// <summary>
    /// Wires the buttons, the device-response listeners and the switch-bar overrides, then brings
    /// the buttons in line with the device's recording state.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        _CaptureBtn.onClick.AddListener(OnCapture);
        _StartRecordBtn.onClick.AddListener(OnRecordStart);
        _StopRecordBtn.onClick.AddListener(OnRecordStop);

        if (_PreMediaButton)
        {
            _PreMediaButton.onClick.AddListener(OnPreMedia);
        }

        _Snap.onCenter += OnCenter;

        CoreFramework.Message.AddListener<HardwareInterface.RSP_GET_FILE_LIST_CMD>(OnRspPreMedia);

        CoreFramework.Message.AddListener<HardwareInterface.RSP_SET_PHOTO_MODE_CMD>(OnSetPhotoModeRsp);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_SET_VIDEO_MODE_CMD>(OnSetVideoModeRsp);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_TAKE_PHOTO_CMD>(OnTakePhotoRsp);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_TIME_TAKE_PHOTO_CMD>(OnTimeTakePhotoRsp);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_NOTION_TAKE_PHOTO_CMD>(OnContinuousCapture);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_MOTION_TAKE_PHOTO_FINISH_CMD>(OnContinuousCaptureFinish);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_AUTO_TAKE_PHOTO_CMD>(OnAutoCapture);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_TIME_TAKE_VIDEO_CMD>(OnTimeTakeVideoRsp);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_RECORD_START_CMD>(OnStartRecordRsp);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_RECORD_STOP_CMD>(OnStopRecordRsp);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_SET_RECORDER_DURATION_CMD>(OnRecorderDurationRsp);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_SET_RECORDER_DELAY_TIME_CMD>(OnRecorderDelayTimeRsp);
        CoreFramework.Message.AddListener<N2C_OfflineError>(OnOffline);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_RECORD_STATUS_CMD>(OnRspRecordStatus);
        CoreFramework.Message.AddListener<HardwareInterface.RSP_RECORD_TIME_CMD>(OnRspRecordTime);
        // These overrides on the shared switch-bar toggles block leaving this screen during a
        // recording or countdown. OnDisable sets them back to null so the overrides don't outlive
        // this view.
        MonoSingleton<PISwitchBar>.Instance._FileSystemToggle._ToggleOverrideListener = OnToggleFileSystem;
        MonoSingleton<PISwitchBar>.Instance._SettingToggle._ToggleOverrideListener = OnToggleDeviceInfo;


        if (_CaptureLoopControlItem)
        {
            _CaptureLoopControlItem._OnCenterEndCallback = OnCaptureCenterEnd;
        }

        if (_RecordLoopControlItem)
        {
            _RecordLoopControlItem._OnCenterEndCallback = OnRecordCenterEnd;
        }

        // When online, a recording the device reports as in progress is stopped through the
        // controller; otherwise the buttons are reset to idle. When offline, the button state is
        // left as it was.
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.IsOnline())
        {
            int isRecordStatus = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.RSP_RECORD_STATUS);
            if (isRecordStatus == (int)HardwareInterface.RSP_RECORD_STATUS_CMD.ENUM_RECORD_STATE.ERSE_PROGRESS)
            {
                this.ControllerInstance<LORVEVEXCaptureCenterController>().ReqRecordStop();
            }
            else
            {             
                SetRecording(false);
            }
        }
    }

    /// <summary>
    /// Picks the starting page from the device's cached video-mode value. A value of 0, or no
    /// connected device, gives the photo page; any other value, for example 1, gives page 1 and the
    /// video settings panel. The method ends with the idle button layout in every case.
    /// </summary>
    void InitUI()
    {
        int state = 0;
        var device = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetConnectDevice();
        if (device != null)
            state = device.GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE);
        // 拍照 
        if (state == 0)
        {
            _Snap.SetCenterIndex(0);
            _FootPage[0].isOn = true;
            _CurrentCaptureState = ENUM_CAPTURE_STATE.ECS_PHOTO;
            _PhotoSettingScrollView.SetActive(true);
            _VideoSettingScrollView.SetActive(false);
        }
        // 视频
        else
        {            
            _Snap.SetCenterIndex(1);
            _FootPage[1].isOn = true;
            _CurrentCaptureState = ENUM_CAPTURE_STATE.ECS_VIDEO;
            _PhotoSettingScrollView.SetActive(false);
            _VideoSettingScrollView.SetActive(true);
        }
        SetRecording(false);
    }

    /// <summary>
    /// Undoes OnEnable. RemoveAllListeners drops every runtime listener on these buttons, not only
    /// the ones added here.
    /// </summary>
    protected override void OnDisable()
    {
        MonoSingleton<PISwitchBar>.Instance._FileSystemToggle._ToggleOverrideListener = null;
        MonoSingleton<PISwitchBar>.Instance._SettingToggle._ToggleOverrideListener = null;

        _CaptureBtn.onClick.RemoveAllListeners();

        _StartRecordBtn.onClick.RemoveAllListeners();
        _StopRecordBtn.onClick.RemoveAllListeners();

        Message.RemoveListener<HardwareInterface.RSP_GET_FILE_LIST_CMD>(OnRspPreMedia);

        Message.RemoveListener<HardwareInterface.RSP_SET_PHOTO_MODE_CMD>(OnSetPhotoModeRsp);
        Message.RemoveListener<HardwareInterface.RSP_SET_VIDEO_MODE_CMD>(OnSetVideoModeRsp);
        Message.RemoveListener<N2C_OfflineError>(OnOffline);

        Message.RemoveListener<HardwareInterface.RSP_TAKE_PHOTO_CMD>(OnTakePhotoRsp);
        Message.RemoveListener<HardwareInterface.RSP_TIME_TAKE_PHOTO_CMD>(OnTimeTakePhotoRsp);
        Message.RemoveListener<HardwareInterface.RSP_NOTION_TAKE_PHOTO_CMD>(OnContinuousCapture);
        Message.RemoveListener<HardwareInterface.RSP_MOTION_TAKE_PHOTO_FINISH_CMD>(OnContinuousCaptureFinish);
        Message.RemoveListener<HardwareInterface.RSP_AUTO_TAKE_PHOTO_CMD>(OnAutoCapture);

        Message.RemoveListener<HardwareInterface.RSP_TIME_TAKE_VIDEO_CMD>(OnTimeTakeVideoRsp);
        Message.RemoveListener<HardwareInterface.RSP_RECORD_START_CMD>(OnStartRecordRsp);
        Message.RemoveListener<HardwareInterface.RSP_RECORD_STOP_CMD>(OnStopRecordRsp);
        Message.RemoveListener<HardwareInterface.RSP_SET_RECORDER_DURATION_CMD>(OnRecorderDurationRsp);
        Message.RemoveListener<HardwareInterface.RSP_SET_RECORDER_DELAY_TIME_CMD>(OnRecorderDelayTimeRsp);

        Message.RemoveListener<HardwareInterface.RSP_RECORD_STATUS_CMD>(OnRspRecordStatus);
        Message.RemoveListener<HardwareInterface.RSP_RECORD_TIME_CMD>(OnRspRecordTime);


        _PreMediaGo.GetComponent<Button>().onClick.RemoveAllListeners();

        if (_CaptureLoopControlItem)
        {
            _CaptureLoopControlItem._OnCenterEndCallback = null;
        }

        if (_RecordLoopControlItem)
        {
            _RecordLoopControlItem._OnCenterEndCallback = null;
        }

        _Snap.onCenter -= OnCenter;

        // Ends any countdown coroutine running on this view. The LoadJPG coroutine runs on
        // TimerManager and is not affected.
        StopAllCoroutines();
        base.OnDisable();
    }

    protected void Update()
    {
        UpdateTimer();
    }

    /// <summary>
    /// Formats the elapsed time as minutes and seconds. For example, 125.7 s becomes 125, which
    /// gives 2 min 5 s and "02:05". D2 sets only a minimum width, so 6000 s shows as "100:00".
    /// </summary>
    private void UpdateTimer()
    {
        if (_Timer != null)
        {
            _Timer.Advance(Time.deltaTime);

            var elapsedTime = _Timer.ElapsedTime;
            var min = ((int)elapsedTime) / 60;
            var sec = ((int)elapsedTime) % 60;
            _ElapsedTime.text = string.Format("{0:D2}:{1:D2}", min, sec);
        }
    }

    /// <summary>
    /// The remote-update flag is set first, even when one of the guards then returns. The first
    /// guard ignores the press when no count capture is active but the cache reports a recording.
    /// The second ignores it while a count capture with a timer setting above zero is running.
    /// </summary>
    void OnCapture()
    {
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView = true;

        if(!MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCountCapture() && MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().CheckIsRecordingOrCountCapture())
        {
            return;
        }
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCountCapture() && MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeCapture() > 0)
        {
            return;
        }

        // Before a photo is taken, a total or remaining card size of zero shows a warning and
        // stops. With no cached card command, the photo goes ahead unchecked.
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            HardwareInterface.RSP_CHECK_TF_CARD_CMD checkTFCmd = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<HardwareInterface.RSP_CHECK_TF_CARD_CMD>();
            if (checkTFCmd != null)
            {
                if (checkTFCmd.GetTotal() == 0 || checkTFCmd.GetRemain() == 0)
                {
                    MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(
                        Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_card_insert"),
                        () =>
                        {
                            // Do Nothing
                        },
                        null, -1f, 
                        PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, 
                        PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE
                        );

                    return;
                }
            }

            //设置拍照参数
            int Picturetime = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeCapture();
            int conPicture = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeCon();
            int motionPicture = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetAutoCapture();
            UIStateCacheServiceBase.ENUM_CAPTURE_MODE mCurrentCaptureMode = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode();

            Debug.LogError("v: " + Picturetime);
            Debug.LogError("c: " + conPicture);
            Debug.LogError("a: " + motionPicture);
            Debug.LogError("_CurrentCaptureMode: " + mCurrentCaptureMode);

            Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(true);
            // The take-photo request always carries 0. The empty blocking view opened next is
            // closed by whichever photo response handler matches the current capture mode.
            MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, new object[] { 0 });
            //检测标记，防止异常终止造成的UI卡死
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(string.Empty, null, null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
        }
        else
        {
            // In video state the capture button only moves the UI to the photo page and asks the
            // device for photo mode; OnSetPhotoModeRsp confirms the switch.
            _Snap.SetCenterIndex(0);
            _FootPage[0].isOn = true;
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
            this.ControllerInstance<LORVEVEXCaptureCenterController>().ReqSetPhotoMode();
        }
    }

    /// <summary>
    /// Mirrors OnCapture for video. It is blocked when the cache reports a recording or countdown
    /// not marked as recording. A press outside video state only switches the UI to video mode.
    /// </summary>
    protected virtual void OnRecordStart()
    {
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView = true;

        if (!MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetRecording() && MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().CheckIsRecordingOrCountCapture())
        {
            return;
        }

        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {   
            //检测录制开始
            HardwareInterface.RawDevice device = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetConnectDevice();
            // If the table lacks a "total" or "remain" entry, the Hashtable indexer yields null
            // and Convert.ToInt32 turns that into 0, so the check below blocks the recording as if
            // the card were missing.
            Hashtable table = device != null ? device.GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD) : null;
            // Recording is blocked when total or remaining space is zero. With no card result, the
            // recording goes ahead unchecked.
            if (table != null && (Convert.ToInt32(table["total"]) == 0 || Convert.ToInt32(table["remain"]) == 0))
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_card_insert"), () =>
                {
                    // Do Nothing
                }, null, -1f, 
                PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK,
                PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

                return;
            }

            int timeRecord = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeRecode();
            int loopRecord = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetLoopRecord();
            int lapseRecord = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetLaspeRecord();
            int slowRecord = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetSlowRecord();

            // The first non-zero setting wins, in the order slow, time, loop, lapse. For example,
            // slow 0, time 2 and loop 3 call only SetTimeRecordTime with 2. If all four are zero,
            // the cached record mode is set to RMT_NULL.
            if (slowRecord != 0)
            {
                PISettingDeviceParser.SetSlowRecordTime(null, slowRecord);
            }
            else if (timeRecord != 0)
            {
                PISettingDeviceParser.SetTimeRecordTime(null, timeRecord);
            }
            else if (loopRecord != 0)
            {
                PISettingDeviceParser.SetLoopRecordTime(null, loopRecord);
            }
            else if (lapseRecord != 0)
            {
                PISettingDeviceParser.SetLapseRecordTime(null, lapseRecord);
            }
            else
            {
                MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCurrentRecordMode(UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_NULL);
            }

            // Read back from the cache after the branch above; OnStartRecordRsp reads the same
            // value to pick its toast.
            UIStateCacheServiceBase.ENUM_RECORD_MODE mCurrentRecordMode = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentRecordMode();

            Debug.LogError("v: " + timeRecord);
            Debug.LogError("c: " + loopRecord);
            Debug.LogError("a: " + lapseRecord);
            Debug.LogError("_CurrentRecordMode: " + mCurrentRecordMode);

            Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(true);

            // The start request always carries 0. The blocking view opened next is closed by
            // OnStartRecordRsp or by the countStart or countEnd branch of OnTimeTakeVideoRsp.
            MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_START, new object[] { 0 });
            //检测标记，防止异常终止造成的UI卡死
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(string.Empty, null, null, -1f,
            PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE,
            PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
        }
        else
        {
            // In photo state the record button only moves the UI to the video page and requests
            // video mode.
            _Snap.SetCenterIndex(1);
            _FootPage[1].isOn = true;
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_VIDEO);
            this.ControllerInstance<LORVEVEXCaptureCenterController>().ReqSetVideoMode();
        }
    }


    /// <summary>
    /// A stop is sent only when a recording timer exists and more than 2 s have passed. A press at
    /// 1.5 s does nothing, and the stop button stays visible. OnApplicationQuit calls this too, so
    /// the same limit applies on quit.
    /// </summary>
    void OnRecordStop()
    {
        if (_Timer != null && _Timer.ElapsedTime > 2.0f) // 录制时长判断
        {
            this.ControllerInstance<LORVEVEXCaptureCenterController>().ReqRecordStop();
        }
    }

    /// <summary>
    /// Runs when the photo loop control item finishes centering; the mode change is applied by
    /// OnSetPhotoModeRsp.
    /// </summary>
    void OnCaptureCenterEnd()
    {
        this.ControllerInstance<LORVEVEXCaptureCenterController>().ReqSetPhotoMode();
    }

    void OnRecordCenterEnd()
    {
        this.ControllerInstance<LORVEVEXCaptureCenterController>().ReqSetVideoMode();
    }

    /// <summary>
    /// On success it shows a toast, refreshes the thumbnail and moves the page, footer and settings
    /// panel to photo. On failure only a toast appears, and the UI keeps whatever page it was on.
    /// </summary>
    void OnSetPhotoModeRsp(HardwareInterface.RSP_SET_PHOTO_MODE_CMD msg)
    {
        if (msg._State== HardwareInterface.RSP_SET_PHOTO_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        { // 设置成功
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo_mode_succ"));
			RefreshPreMedia();
            _Snap.SetCenterIndex(0);
            _FootPage[0].isOn = true;
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
        }
        else
        { // 设置失败
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo_mode_failed"));
        }
    }

    /// <summary>
    /// The video counterpart of OnSetPhotoModeRsp: on success the UI moves to page 1 and the video
    /// panel; on failure only a toast appears.
    /// </summary>
    void OnSetVideoModeRsp(HardwareInterface.RSP_SET_VIDEO_MODE_CMD msg)
    {
        if (msg._State == HardwareInterface.RSP_SET_VIDEO_MODE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        { // 设置成功
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_mode_succ"));
			RefreshPreMedia();
            _Snap.SetCenterIndex(1);
            _FootPage[1].isOn = true;
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_VIDEO);
        }
        else
        { // 设置失败
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_mode_failed"));
        }
    }


    private void OnRspRecordStatus(HardwareInterface.RSP_RECORD_STATUS_CMD msg)
    {
        int isRecordStatus = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.RSP_RECORD_STATUS);
    }

    private void OnRspRecordTime(HardwareInterface.RSP_RECORD_TIME_CMD msg)
    {
    }

    /// <summary>
    /// An endless countdown. After 0.5 s it toasts times, times-1 and so on down to 0, one per
    /// second, then starts a fresh copy of itself. With times 3 it shows 3, 2, 1, 0 over about 4 s
    /// and repeats until StopAllCoroutines ends it.
    /// </summary>
    public IEnumerator AutoRepeatCall(int times)
    {
        Debug.LogWarning("RepeatCall timeout!");

        int _Sec = 0;

        yield return new WaitForSeconds(0.5f);

		_Sec = times;
        while (_Sec >= 0)
        {
            UIViewSingleton<PIToastView>.Instance.Show(_Sec.ToString());
            yield return new WaitForSeconds(1.0f);

            _Sec--;
        }

        StartCoroutine(AutoRepeatCall(times));
    }

    /// <summary>
    /// Starts the endless countdown as a separate coroutine and yields once.
    /// </summary>
    public IEnumerator AutoRepeat(int times)
    {
        StartCoroutine(AutoRepeatCall(times));

        yield return 0;
    }

    /// <summary>
    /// A one-shot countdown. After a 1 s wait it toasts times down to 0 at 1 s intervals and then
    /// clears the count-capture flag, which frees the guards in OnCapture and OnPreMedia. With
    /// times 5 it shows 5 to 0, and the flag clears after about 7 s.
    /// </summary>
    public IEnumerator TimeRepeatCall(int times)
    {
        Debug.LogWarning("RepeatCall timeout!");

        yield return new WaitForSeconds(1.0f);

        while(times >= 0)
        {
            UIViewSingleton<PIToastView>.Instance.Show(times.ToString());
            yield return new WaitForSeconds(1.0f);

            times--;
        }
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCountCapture(false);
    }

    /// <summary>
    /// Only in the plain capture mode (CMT_NULL) does this handler toast, reset the buttons and
    /// close the blocking view. The file list is requested in every mode, and the thumbnail button
    /// stays disabled until that list arrives.
    /// </summary>
    private void OnTakePhotoRsp(HardwareInterface.RSP_TAKE_PHOTO_CMD msg)
    {
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode() == UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NULL)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_take_photo"));
            //检测标记退出，防止异常终止造成的UI卡死
            SetRecording(false);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        }

        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST, new object[] { });

        _PreMediaButton.enabled = false;
    }

    /// <summary>
    /// In timer mode it closes the blocking view and turns the device's timer setting into seconds.
    /// For example, epc_five gives 5 and epc_Twen gives 20. An unlisted value leaves 0, so the
    /// countdown shows only "0".
    /// </summary>
    private void OnTimeTakePhotoRsp(HardwareInterface.RSP_TIME_TAKE_PHOTO_CMD msg)
    {
        Debug.LogError("OnTimeTakePhotoRsp");

        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode() == UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_TIMER)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_photo_timer"));
            //检测标记退出，防止异常终止造成的UI卡死
            SetRecording(false);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

            int Picturetime = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO);

            int time = 0;
            switch (Picturetime)
            {
                // With the timer off the handler returns here, before the count-capture flag is
                // set, so capture is not blocked.
                case (int)HardwareInterface.RawDevice.EPictureTimeTake.epc_OFF:   // 关闭
                    return;
                case (int)HardwareInterface.RawDevice.EPictureTimeTake.epc_three: // 3秒
                    time = 3;
                    break;
                case (int)HardwareInterface.RawDevice.EPictureTimeTake.epc_five:
                    time = 5; // 5秒
                    break;
                case (int)HardwareInterface.RawDevice.EPictureTimeTake.epc_Ten:
                    time = 10; // 10秒
                    break;
                case (int)HardwareInterface.RawDevice.EPictureTimeTake.epc_Twen:
                    time = 20; // 20秒
                    break;
            }

            // Setting the flag before the countdown starts makes OnCapture ignore presses until
            // TimeRepeatCall clears it. StopAllCoroutines first ensures only one countdown runs.
            MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCountCapture(true);
            StopAllCoroutines();
            StartCoroutine(TimeRepeatCall(time));
        }
    }

    private void OnContinuousCapture(HardwareInterface.RSP_NOTION_TAKE_PHOTO_CMD msg)
    {
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode() == UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NOTION)
        {
        }
    }

    /// <summary>
    /// Ends a continuous capture: shows a toast, resets the buttons and closes the blocking view,
    /// only when the cached mode is CMT_NOTION.
    /// </summary>
    private void OnContinuousCaptureFinish(HardwareInterface.RSP_MOTION_TAKE_PHOTO_FINISH_CMD msg)
    {
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode() == UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NOTION)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_photo_con"));
            //检测标记退出，防止异常终止造成的UI卡死
            SetRecording(false);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        }
    }

    /// <summary>
    /// In auto mode it closes the blocking view and maps the device's auto setting to a countdown
    /// length through the case labels; for example, entc_Tent gives 10 and entc_sixty gives 30. Off
    /// returns before _AutoSwitch is flipped.
    /// </summary>
    private void OnAutoCapture(HardwareInterface.RSP_AUTO_TAKE_PHOTO_CMD msg)
    {
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode() == UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_AUTO)
        {
            //检测标记退出，防止异常终止造成的UI卡死
            SetRecording(false);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

            int Picturetime = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO);

            int time = 0;
            switch (Picturetime)
            {
                case (int)HardwareInterface.RawDevice.EntomationTimeTake.entc_OFF:   // 关闭
                    return;
                case (int)HardwareInterface.RawDevice.EntomationTimeTake.entc_three: // 3秒
                    time = 3;
                    break;
                case (int)HardwareInterface.RawDevice.EntomationTimeTake.entc_Tent:
                    time = 10; // 10秒
                    break;
                case (int)HardwareInterface.RawDevice.EntomationTimeTake.entc_twen:
                    time = 15; // 15秒
                    break;
                case (int)HardwareInterface.RawDevice.EntomationTimeTake.entc_thirty:
                    time = 20; // 20秒
                    break;
                case (int)HardwareInterface.RawDevice.EntomationTimeTake.entc_sixty:
                    time = 30; // 30秒
                    break;
            }

            // Alternate responses turn the repeating countdown on and off. The off path also
            // clears the count-capture flag and stops every coroutine on this view.
            _AutoSwitch = !_AutoSwitch;
            Debug.LogError("_AutoSwitch: " + _AutoSwitch);
            if (_AutoSwitch)
            {
                MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCountCapture(true);
                StartCoroutine(AutoRepeat(time));
            }
            else
            {
                MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCountCapture(false);
                StopAllCoroutines();
            }
        }
    }

    /// <summary>
    /// countdown puts the remaining seconds in the blocking view's title. countStart switches the
    /// buttons to recording and closes the view. countEnd resets them to idle, closes the view and
    /// copies _CountValue back into _CountDown on the message object.
    /// </summary>
    private void OnTimeTakeVideoRsp(HardwareInterface.RSP_TIME_TAKE_VIDEO_CMD msg)
    {
        if(msg._currentstate == HardwareInterface.RSP_TIME_TAKE_VIDEO_CMD.ENUM_STATE.countdown)
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.SetTitle(msg._Sec.ToString(), PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        }
        else if(msg._currentstate == HardwareInterface.RSP_TIME_TAKE_VIDEO_CMD.ENUM_STATE.countStart)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_start"));
            SetRecording(true);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        }
        else if(msg._currentstate == HardwareInterface.RSP_TIME_TAKE_VIDEO_CMD.ENUM_STATE.countEnd)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_finish"));
            SetRecording(false);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            msg._CountDown = msg._CountValue;
        }
    }

    private void OnRecorderDurationRsp(HardwareInterface.RSP_SET_RECORDER_DURATION_CMD msg)
    {
    }

    private void OnRecorderDelayTimeRsp(HardwareInterface.RSP_SET_RECORDER_DELAY_TIME_CMD msg)
    {
    }

    /// <summary>
    /// Marks the cache as recording, shows a toast chosen by the cached record mode, then switches
    /// the buttons to recording, which starts the timer, and closes the blocking view.
    /// </summary>
    private void OnStartRecordRsp(HardwareInterface.RSP_RECORD_START_CMD msg)
    {
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetRecording(true);
        UIStateCacheServiceBase.ENUM_RECORD_MODE mCurrentRecordMode = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentRecordMode();

        Debug.LogError("_CurrentRecordMode: " + mCurrentRecordMode);

        switch (mCurrentRecordMode)
        {
            case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_NULL:
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_start"));
                break;
            case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_TIMER:
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_video_time"));
                break;
            case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LOOP:
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_video_loop"));
                break;
            case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LAPSE:
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_video_lapse"));
                break;
            case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_SLOW:
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_functions_video_slow"));
                break;
            default:
                Debug.Log("Normal Record");
                break;
        }

        SetRecording(true);
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        Debug.LogError("PIConfirmMessageViewManager.Instance.Close(): " + mCurrentRecordMode);
    }

    /// <summary>
    /// The finish toast appears only when the cache still says recording, so a second stop response
    /// shows none. The button reset, the pending navigation and the file-list request happen on
    /// every stop response. The thumbnail is made visible but stays unclickable until the list
    /// arrives.
    /// </summary>
    private void OnStopRecordRsp(HardwareInterface.RSP_RECORD_STOP_CMD msg)
    {
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetRecording())
        {
            MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetRecording(false);
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_record_finish")); 
        }
        SetRecording(false);       
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

        if (_NextNavigationAction != null)
        {
            _NextNavigationAction();
            _NextNavigationAction = null;
        }
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
        _PreMediaButton.enabled = false;
        _PreMediaGo.SetActive(true);
    }

    /// <summary>
    /// Only the state field and the two settings panels change here; the snap page and footer
    /// toggles are set by the callers.
    /// </summary>
    void SetCaptureState(ENUM_CAPTURE_STATE state)
    {
        _CurrentCaptureState = state;

        // 拍照
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            _PhotoSettingScrollView.gameObject.SetActive(true);
            _VideoSettingScrollView.gameObject.SetActive(false);
        }
        // 录像
        else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            _PhotoSettingScrollView.gameObject.SetActive(false);
            _VideoSettingScrollView.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// A lost connection resets the buttons to idle first, then asks the controller to stop
    /// recording.
    /// </summary>
    void OnOffline(N2C_OfflineError msg)
    {
        SetRecording(false);

        this.ControllerInstance<LORVEVEXCaptureCenterController>().ReqRecordStop();
    }

    /// <summary>
    /// Pages other than 0 and 1 are ignored. The UI switches at once, without waiting for the mode
    /// response, and any recording layout is reset as the page changes.
    /// </summary>
    void OnCenter(GameObject obj, int index)
    {
        if (index == 0)
        {
            this.ControllerInstance<LORVEVEXCaptureCenterController>().ReqSetPhotoMode();
            _FootPage[0].isOn = true;

            SetRecording(false);
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_PHOTO);
        }
        else if (index == 1)
        {
            this.ControllerInstance<LORVEVEXCaptureCenterController>().ReqSetVideoMode();
            _FootPage[1].isOn = true;

            SetRecording(false);
            SetCaptureState(ENUM_CAPTURE_STATE.ECS_VIDEO);
        }
    }

    /// <summary>
    /// Blocked during a recording or countdown. It opens the player on the whole list of the
    /// current file type, starting at the index GetLatestFile returned; an empty or missing list
    /// gives a toast instead.
    /// </summary>
    public void OnPreMedia()
    {
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().CheckIsRecordingOrCountCapture())
        {
            return;
        }

        HardwareInterface.RawFile.FileType type = HardwareInterface.RawFile.FileType.TYPE_PHOTO;
        if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_PHOTO)
        {
            type = HardwareInterface.RawFile.FileType.TYPE_PHOTO;
        }
        else if (_CurrentCaptureState == ENUM_CAPTURE_STATE.ECS_VIDEO)
        {
            type = HardwareInterface.RawFile.FileType.TYPE_VIDEO;
        }
        
        List<HardwareInterface.RawFile> files;
        int index;
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetLatestFile(HardwareInterface.RawFile.LocationFlags.Remote, type, out files, out index);
        if (files != null && files.Count > 0)
        {
            Message.Send<C2C_Show_Player>(new C2C_Show_Player()
            {
                _Files = files,
                _StartIndex = index,
                _Loc = HardwareInterface.RawFile.LocationFlags.Remote,
            });
        }
        else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_empty"));
        }
    }

    /// <summary>
    /// The list has arrived, so the thumbnail may be clicked again and is refreshed from the new
    /// data.
    /// </summary>
    void OnRspPreMedia(HardwareInterface.RSP_GET_FILE_LIST_CMD msg)
    {
        _PreMediaButton.enabled = true;

        RefreshPreMedia();
    }
    
    /// <summary>
    /// Asks for the thumbnail of the file at the returned index and registers this view to receive
    /// it. A null or empty list hides the thumbnail. A non-empty list whose index is out of range,
    /// for example 3 files and index 3, falls into neither branch and leaves the visibility
    /// unchanged.
    /// </summary>
    void RefreshPreMedia()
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

        List<HardwareInterface.RawFile> files;
        int index;
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetLatestFile(HardwareInterface.RawFile.LocationFlags.Remote, fileType, out files, out index);
        if (files != null && files.Count > index)
        {
            HardwareInterface.RawFile file = files[index];
            file._ThumbnailListener = this;
            MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, new object[] { file });
			_PreMediaGo.SetActive(true);
        }
		else if(files == null || files.Count == 0){
			_PreMediaGo.SetActive(false);
		}
    }

    /// <summary>
    /// Started on TimerManager, so StopAllCoroutines on this view does not cancel the load.
    /// </summary>
    public void OnThumbnailFileReady(string url)
    {
        MonoSingleton<TimerManager>.Instance.StartCoroutine(LoadJPG(url));
    }

    /// <summary>
    /// The active check happens only at the start. The local path is turned into a file URL and
    /// polled every 0.05 s. On a load error the old texture stays in place.
    /// </summary>
    IEnumerator LoadJPG(string url)
    {
        if (!gameObject.activeSelf)
        {
            yield break;
        }
        string wwwurl;
        wwwurl = "file:///" + url;
       
        WWW www = new WWW(wwwurl);
        while (!www.isDone)
        {
            yield return new WaitForSeconds(0.05f);
        }
        if (string.IsNullOrEmpty(www.error))
        {
            // The 4x4 size is only a starting size; LoadImageIntoTexture resizes the texture to
            // the loaded image.
            Texture2D tex = new Texture2D(4, 4, TextureFormat.RGB24, true);
            www.LoadImageIntoTexture(tex);
            if(_PanoTex != null)
            {
                // The previous texture is destroyed before being replaced so each new thumbnail
                // does not leave the old texture behind.
                Destroy(_PanoTex);
            }
            _PanoTex = tex;
            _PreMediaGo.GetComponent<RawImage>().texture = _PanoTex;
        }
    }

    /// <summary>
    /// true shows the stop button and elapsed time, locks the snap, its ScrollRect and the capture
    /// button, and disables the function bar. false reverses all of that and drops the timer.
    /// </summary>
    void SetRecording(bool b)
    {
        if (b)
        {
            _StartRecordBtn.gameObject.SetActive(false);
            _StopRecordBtn.gameObject.SetActive(true);
            _ElapsedTime.gameObject.SetActive(true);

            // A timer already running is kept, so a second true call does not restart the count;
            // only the false branch resets it to start from zero next time.
            if (_Timer == null)
            {
                _Timer = new CrudeElapsedTimer(99999f);
            }

            _Snap.gameObject.GetComponent<ScrollRect>().enabled = false;
            _Snap.enabled = false;
            _CaptureBtn.enabled = false;

            Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(false);
        }
        else 
        {
            _StartRecordBtn.gameObject.SetActive(true);
            _StopRecordBtn.gameObject.SetActive(false);
            _ElapsedTime.gameObject.SetActive(false);

            _Timer = null;
            _Snap.gameObject.GetComponent<ScrollRect>().enabled = true;
            _Snap.enabled = true;
            _CaptureBtn.enabled = true;

            Bool_Base_Msg.Send<V2V_Enable_CaptureFunctionBar>(true);
        }
    }

    bool OnToggleCapture(bool b)
    {
        return false;
    }

    /// <summary>
    /// Returning false stops the file-system toggle from switching while a recording or countdown
    /// runs and sends the message to show the capture center; true lets the toggle proceed.
    /// </summary>
    bool OnToggleFileSystem(bool b)
    {
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().CheckIsRecordingOrCountCapture())
        {
            Simple_Msg.Send<V2V_Show_CaptureCenter>();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same rule as OnToggleFileSystem, applied to the device-info toggle.
    /// </summary>
    bool OnToggleDeviceInfo(bool b)
    {
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().CheckIsRecordingOrCountCapture())
        {
            Simple_Msg.Send<V2V_Show_CaptureCenter>();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Tries to stop a recording; the 2 s limit in OnRecordStop still applies. During a count
    /// capture with a non-zero auto setting it sends one more take-photo request, then stops the
    /// countdowns and clears the flag.
    /// </summary>
    void OnApplicationQuit()
    {
        OnRecordStop();
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCountCapture())
        {
            int time = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetAutoCapture();
            if (time != 0)
            {
                MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, new object[] { 0 });
            }

            StopAllCoroutines();
            MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCountCapture(false);
        }
    }

    /// <summary>
    /// On focus loss a recording is stopped, and the stop command's response handling is run at
    /// once with null rather than waiting for the device. The count-capture cleanup is the same as
    /// on quit.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
        }
        else
        {
            if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetRecording())
            {
                MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_STOP);
                HardwareInterface.RSP_RECORD_STOP_CMD rsp = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<HardwareInterface.RSP_RECORD_STOP_CMD>();
                rsp.ProcessRsp(null);
            }
            if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCountCapture())
            {
                int time = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetAutoCapture();
                if (time != 0)
                {
                    MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, new object[] { 0 });
                }

                StopAllCoroutines();
                MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCountCapture(false);
            }
        }
    }

    /// <summary>
    /// Unity passes true when the application pauses and false when it resumes, so the stop and
    /// cleanup below run on the false call.
    /// </summary>
    void OnApplicationPause(bool focus)
    {
        if (focus)
        {
        }
        else
        {
            if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetRecording())
            {
                MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_STOP);
                HardwareInterface.RSP_RECORD_STOP_CMD rsp = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<HardwareInterface.RSP_RECORD_STOP_CMD>();
                rsp.ProcessRsp(null);
            }
            if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCountCapture())
            {
                int time = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetAutoCapture();
                if (time != 0)
                {
                    MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, new object[] { 0 });
                }
                
                StopAllCoroutines();
                MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCountCapture(false);
            }
        }
    }
}
