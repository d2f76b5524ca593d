/*
 * Capture-center UI that the controller drives through SetCaptureView and SetHasVideo. A short tap
 * on the scene, outside any UI element, shows or hides the operation panel and the view-mode
 * panel, except during a countdown capture or a recording. The function-bar toggle can be locked
 * by a message: its state is saved when the lock is applied and restored when it is lifted. The
 * view also syncs the upside-down toggle with the cached camera direction, shows toasts for
 * setting responses, and shows the connect view when the device is offline or drops.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreFramework;
using CustomExtension;
using DG.Tweening;
using HardwareInterface;
using System.Collections.Generic;

public class PICaptureCenterView : UIView
{
    [HideInInspector]
    public PICaptureView _CaptureView;
    [HideInInspector]
    public PIRecordView _RecordView;

    public GameObject _WaitingGo;

    public Toggle _FunctionBarToggle;
    public GameObject _FunctionBarGo;

    public Toggle mUpsideToggle;

    bool _LastFunctionState;

    public GameObject OperationContent;

    public GameObject RZViewModeView;
    private Vector3 mMouseButtonDownPos;//鼠标按下的位置

    /// <summary>
    /// GetComponentInChildren with true also finds inactive children. GameObject.Find only returns
    /// an active object, so RZViewModeView can be null, which Update checks.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        _CaptureView = gameObject.GetComponentInChildren<PICaptureView>(true);
        _RecordView = gameObject.GetComponentInChildren<PIRecordView>(true);
        RZViewModeView = GameObject.Find("RZViewModeView");
    }
	protected override void Start () {
        base.Start();
	}
    /// <summary>
    /// A press outside the UI records its position. A release counts as a tap when it lands within
    /// 10 pixels of that press, since sqrMagnitude &lt; 100 compares squared distance. For example,
    /// a press at (100,200) and a release at (106,208) gives a delta of (6,8) and a squared
    /// distance of 100, which is not a tap.
    /// </summary>
    protected virtual void Update()
    {
        if (Input.GetMouseButtonDown(0) && 
            !EventSystem.current.IsPointerOverGameObject() &&
            !EventSystem.current.IsPointerOverGameObject(0))
        {
            mMouseButtonDownPos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0) && !EventSystem.current.IsPointerOverGameObject(0))
        {
            if ((Input.mousePosition - mMouseButtonDownPos).sqrMagnitude < 100)
            {
                // Taps are ignored while a countdown capture or a recording is running, so the
                // panels stay as they are.
                if (MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCountCapture() || MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetRecording())
                {
                    return;
                }
                if (OperationContent.activeSelf)
                {
                    ShowHideOperationContent(false);
                }
                else
                {
                    ShowHideOperationContent(true);
                }
                // Each tap flips the operation panel. It flips the view-mode panel only if that
                // panel was found in Awake.
                if (RZViewModeView != null)
                {
                    if (RZViewModeView.activeSelf)
                    {
                        ShowHideRZViewModeView(false);
                    }
                    else
                    {
                        ShowHideRZViewModeView(true);
                    }
                }

            }
        }   
    }
    protected override void OnEnable()
    {
        base.OnEnable();

        // The waiting indicator stays visible until the controller calls SetHasVideo(true) when
        // the stream starts.
        _WaitingGo.SetActive(true);
        _FunctionBarToggle.onValueChanged.AddListener(OnToggleFunctionBar);
        // This is set after the listener is attached, so if the toggle was on,
        // OnToggleFunctionBar(false) runs and hides the bar.
        _FunctionBarToggle.isOn = false;

        Message.AddListener<RSP_SET_PHOTO_QUALITY_CMD>(OnRspSetPhotoQuality);
        Message.AddListener<RSP_SET_WHITE_BALANCE_CMD>(OnRspSetWhiteBalance);
        Message.AddListener<RSP_SET_EXPOSURE_CMD>(OnRspSetExposure);

        Message.AddListener<V2V_Enable_CaptureFunctionBar>(OnEnableFunctionBar);

        Message.AddListener<N_Broadcast_ChangeDeviceOrientation>(OnScreenOrientationChange);
        Message.AddListener<N2C_OfflineError>(OnOffline);


        mUpsideToggle.onValueChanged.AddListener(OnToggleUpside);

        UIViewSingleton<ViewModeView>.Instance.SetPos(transform, new Vector2(0, -5f));
        UIViewSingleton<ViewModeView>.Instance.ShowGroup(false);
        // All listeners are registered before this early return, so an offline error is still
        // handled while the connect view is shown.
        if (HardwareInterfaceManager.Instance.IsOnline() == false)
        {
            Bool_Base_Msg.Send<V2V_Show_ConnectView>(true);
            return;
        }
        // Resets the toggle to false, then applies the cached camera-down state. The panorama
        // upside-down flag is then reset to false.
        mUpsideToggle.ChangeValuewithoutNotify(false, OnToggleUpside);
        mUpsideToggle.ChangeValuewithoutNotify(HardwareInterfaceManager.Instance.GetUIStateCacheService().GetCamDirDown(), OnToggleUpside);
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetUpsideDown(false);

    }
    protected override void OnDisable()
    {
        // RemoveAllListeners clears every listener on this toggle, not just OnToggleFunctionBar.
        _FunctionBarToggle.onValueChanged.RemoveAllListeners();

        Message.RemoveListener<RSP_SET_PHOTO_QUALITY_CMD>(OnRspSetPhotoQuality);
        Message.RemoveListener<RSP_SET_WHITE_BALANCE_CMD>(OnRspSetWhiteBalance);
        Message.RemoveListener<RSP_SET_EXPOSURE_CMD>(OnRspSetExposure);
        Message.RemoveListener<V2V_Enable_CaptureFunctionBar>(OnEnableFunctionBar);
        Message.RemoveListener<N_Broadcast_ChangeDeviceOrientation>(OnScreenOrientationChange);
        Message.RemoveListener<N2C_OfflineError>(OnOffline);
        mUpsideToggle.onValueChanged.RemoveListener(OnToggleUpside);
        base.OnDisable();


        // Also closes any open capture or record confirmation dialog, so none outlives this view.
        UIViewSingleton<ViewModeView>.Instance.Hide();
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_CAPTURE);
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_RECORD);
    }
    public virtual void ShowHideOperationContent(bool b) {
        OperationContent.SetActive(b);
    }
    public virtual void ShowHideRZViewModeView(bool b)
    {
        RZViewModeView.SetActive(b);
    }


    public void SetCaptureView()
    {
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
    }
    public void SetRecordView()
    {
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
    }
    public void SetHasVideo(bool b)
    {
        _WaitingGo.SetActive(!b);
    }
    /// <summary>
    /// During a recording or countdown capture the toggle still changes, but the bar's visibility
    /// does not.
    /// </summary>
    public virtual void OnToggleFunctionBar(bool b)
    {
        if (MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().CheckIsRecordingOrCountCapture())
        {
            return;
        }

        _FunctionBarGo.SetActive(b);
    }

    protected void OnRspSetPhotoQuality(RSP_SET_PHOTO_QUALITY_CMD msg)
    {
        // Only the photo-quality response checks its state. The white-balance and exposure
        // handlers below always report success.
        if (msg._State == RSP_SET_PHOTO_QUALITY_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
        }else
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_failed"));
        }
    }
    protected void OnRspSetWhiteBalance(RSP_SET_WHITE_BALANCE_CMD msg)
    {
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
    }
    protected void OnRspSetExposure(RSP_SET_EXPOSURE_CMD msg)
    {
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
    }

    /// <summary>
    /// The toggle state is saved before isOn is cleared; otherwise the restore would always be
    /// false. Setting isOn = false runs OnToggleFunctionBar(false) through the listener. Two locks
    /// in a row save false the second time, so the bar comes back hidden.
    /// </summary>
    protected void OnEnableFunctionBar(V2V_Enable_CaptureFunctionBar msg)
    {
        if (msg._b)
        {
            _FunctionBarGo.SetActive(_LastFunctionState);
            _FunctionBarToggle.isOn = _LastFunctionState;
            _FunctionBarToggle.enabled = true;
        }else
        {
            _LastFunctionState = _FunctionBarToggle.isOn;
            _FunctionBarGo.SetActive(false);
            _FunctionBarToggle.isOn = false;
            _FunctionBarToggle.enabled = false;
        }
    }
    protected void OnScreenOrientationChange(N_Broadcast_ChangeDeviceOrientation msg)
    {
    }

    protected void OnOffline(N2C_OfflineError msg)
    {
        // The connect view is shown one frame later, because yield return 0 waits a single frame.
        StartCoroutine(NextFrameShow());
    }

    IEnumerator NextFrameShow()
    {
        yield return 0;
        Bool_Base_Msg.Send<V2V_Show_ConnectView>(true);
    }

    /// <summary>
    /// Stores the camera direction in the UI state cache and broadcasts it, so the cache and
    /// listeners stay in step with the toggle.
    /// </summary>
    protected void OnToggleUpside(bool isOn)
    {
        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCamDirDown(isOn);
        Bool_Base_Msg.Send<C2C_CamDirUpDown>(isOn);
    }
}
