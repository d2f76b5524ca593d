/*
 * Extends the capture center view for a device on a USB link and adds a flip-camera preview
 * toggle. OnEnable restricts the selectable view modes, subscribes to response, orientation and
 * VR-mode messages, and restores the cached camera-down state. If the USB service reports no
 * connection, it asks for the connect view; otherwise it listens for orientation changes and
 * requests default portrait orientation. The flip toggle starts or stops a preview drawn into the
 * raw image through VRView's flip camera, and the toggle is hidden in one-eye panorama mode and
 * while the function bar is open. Device orientation updates the screen orientation and the
 * upside-down flag of the panorama material manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using CoreFramework;
using CustomExtension;
using HardwareInterface;
using HardwareInterface.USB;

public class USBCaptureCenterView : PICaptureCenterView
{
    /// <summary>
    /// Target image handed to StartFlipCamera; Start hides it.
    /// </summary>
    public RawImage _FlipCameraImage;
    /// <summary>
    /// Drives OnToggleFilpCamera; OnEnable and OnDisable both force it off.
    /// </summary>
    public Toggle _FlipCameraToggle;

    /// <summary>
    /// Unity runs this once, after the first OnEnable, so the sphere-in mesh mode set here replaces
    /// whatever mode was active when the view was first enabled.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        _FlipCameraImage.gameObject.SetActive(false);

        UIViewSingleton<VRView>.Instance.SetShowMeshMode(VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN);
    }


    protected override void OnEnable()
    {
        // Only these four mesh modes can be picked while this view is enabled.
        UIViewSingleton<ViewModeView>.Instance.SetAvaliableViewMode(new VRView.ENUM_SHOWMESH_MODE[]{
            VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN,
            VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT,
            VRView.ENUM_SHOWMESH_MODE.SMT_ASTEROID,
            VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO });

        _WaitingGo.SetActive(true);
        _FunctionBarToggle.onValueChanged.AddListener(OnToggleFunctionBar);
        // The listener is already attached, so if the toggle was on, this assignment fires
        // OnToggleFunctionBar(false) and re-evaluates the flip toggle's visibility.
        _FunctionBarToggle.isOn = false;
        Message.AddListener<HardwareInterface.RSP_SET_PHOTO_QUALITY_CMD>(OnRspSetPhotoQuality);
        Message.AddListener<HardwareInterface.RSP_SET_WHITE_BALANCE_CMD>(OnRspSetWhiteBalance);
        Message.AddListener<HardwareInterface.RSP_SET_EXPOSURE_CMD>(OnRspSetExposure);
        Message.AddListener<V2V_Enable_CaptureFunctionBar>(OnEnableFunctionBar);
        Message.AddListener<N_Broadcast_ChangeDeviceOrientation>(OnScreenOrientationChange);
        Message.AddListener<N2C_OfflineError>(OnOffline);
        mUpsideToggle.onValueChanged.AddListener(OnToggleUpside);

        UIViewSingleton<ViewModeView>.Instance.SetPos(transform, new Vector2(0.0f, -5.0f));
        UIViewSingleton<ViewModeView>.Instance.ShowGroup(false);

        mUpsideToggle.ChangeValuewithoutNotify(false, OnToggleUpside);
        // Restores the cached camera-down state without invoking OnToggleUpside, so the upside
        // handler does not run during setup. The line above resets the toggle first.
        mUpsideToggle.ChangeValuewithoutNotify(HardwareInterface.HardwareInterfaceManager.Instance.GetUIStateCacheService().GetCamDirDown(), OnToggleUpside);
        // Upside-down rendering and gravity start off; the device-orientation check at the end of
        // this method may turn upside-down back on.
        PanoBoardRenderMaterialManager.Instance.SetUpsideDown(false);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetUseGravity(false);

        // The as cast yields null for any other service type, which skips the whole connection
        // branch, so the screen- and device-orientation handlers are not registered.
        USBService _USBservice = HardwareInterfaceManager.Instance.GetRemoteDeviceService() as USBService;
        if (null != _USBservice)
        {
            if (false == _USBservice.IsConnected())
            {
                ATrace.Log("USBCaputeCenterView : IsConnected False ");
                // With no connection, the view only requests the connect view and registers no
                // orientation handlers.
                Bool_Base_Msg.Send<V2V_Show_ConnectView>(true);
            }
            else
            {
                Message.AddListener<N_Broadcast_ChangeScreenOrientation>(OnChangeScreenOrientation);
                Message.AddListener<N_Broadcast_ChangeDeviceOrientation>(OnChangeDeviceOrientation);

                // usb养VR默认下竖屏
                HardwareInterfaceManager.Instance.GetRemoteDeviceService().SetDefaultPortraitOrientation();
            }
        }

        Message.AddListener<C2C_Change_VRMode>(OnChangeVRMode);
        _FlipCameraToggle.onValueChanged.AddListener(OnToggleFilpCamera);
        // Forcing false after attaching the listener stops a preview left running when the toggle
        // was still on.
        _FlipCameraToggle.isOn = false;

        // Final placement of the view-mode group, at offset (39, -29) from this view's transform.
        UIViewSingleton<ViewModeView>.Instance.SetPos(transform, new Vector2(39.0f, -29.0f));

        // Only the two portrait readings change the flag; landscape, face-up, face-down and
        // unknown leave it at false.
        if (Input.deviceOrientation == DeviceOrientation.Portrait)
        {
            PanoBoardRenderMaterialManager.Instance.SetUpsideDown(false);
        }
        else if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
        {
            PanoBoardRenderMaterialManager.Instance.SetUpsideDown(true);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        Message.RemoveListener<N_Broadcast_ChangeScreenOrientation>(OnChangeScreenOrientation);
        Message.RemoveListener<N_Broadcast_ChangeDeviceOrientation>(OnChangeDeviceOrientation);
        Message.RemoveListener<C2C_Change_VRMode>(OnChangeVRMode);
        _FlipCameraToggle.onValueChanged.RemoveListener(OnToggleFilpCamera);
        _FlipCameraToggle.isOn = false;

        // Stops the preview even if the toggle's change handler has already done so.
        UIViewSingleton<VRView>.Instance.GetFlipCamera().StopFlipCamera();

        PanoBoardRenderMaterialManager.Instance.SetUpsideDown(false);
    }

    private void OnChangeVRMode(C2C_Change_VRMode msg)
    {
        // One-eye panorama has no flip preview, so the toggle is hidden and the preview stopped;
        // in other modes the toggle reappears and the preview follows its current state.
        if (msg._Mode == VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO)
        {
            _FlipCameraToggle.gameObject.SetActive(false);
            UIViewSingleton<VRView>.Instance.GetFlipCamera().StopFlipCamera();
        }
        else
        {
            _FlipCameraToggle.gameObject.SetActive(true);
            if(_FlipCameraToggle.isOn)
            {
                UIViewSingleton<VRView>.Instance.GetFlipCamera().StartFlipCamera(_FlipCameraImage);
            }
            else
            {
                UIViewSingleton<VRView>.Instance.GetFlipCamera().StopFlipCamera();
            }
        }
    }

    private void OnToggleFilpCamera(bool b)
    {
        if(b) { UIViewSingleton<VRView>.Instance.GetFlipCamera().StartFlipCamera(_FlipCameraImage); }
        else { UIViewSingleton<VRView>.Instance.GetFlipCamera().StopFlipCamera(); }
    }

    private void OnChangeScreenOrientation(N_Broadcast_ChangeScreenOrientation msg)
	{
		// Landscape readings are ignored; either portrait reading sends a request to show the
		// switch bar.
		if (msg._Orientation == ScreenOrientation.LandscapeLeft || msg._Orientation == ScreenOrientation.LandscapeRight)
		{
		}
		else if (msg._Orientation == ScreenOrientation.Portrait || msg._Orientation == ScreenOrientation.PortraitUpsideDown)
		{
			Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
		}
	}

	private void OnChangeDeviceOrientation(N_Broadcast_ChangeDeviceOrientation msg)
	{
		// Landscape readings do nothing; each portrait reading sets the screen orientation to
		// match and flips the panorama material, so holding the device upside down renders the
		// panorama rotated as well.
		if (msg._Orientation == DeviceOrientation.LandscapeLeft)
		{
		}
		else if (msg._Orientation == DeviceOrientation.LandscapeRight)
		{

		}
		else if (msg._Orientation == DeviceOrientation.Portrait)
		{
            Screen.orientation = ScreenOrientation.Portrait;
            PanoBoardRenderMaterialManager.Instance.SetUpsideDown(false);
        }
		else if (msg._Orientation == DeviceOrientation.PortraitUpsideDown)
		{
            Screen.orientation = ScreenOrientation.PortraitUpsideDown;
            PanoBoardRenderMaterialManager.Instance.SetUpsideDown(true);
        }
	}

    public override void OnToggleFunctionBar(bool b)
    {
        base.OnToggleFunctionBar(b);
        // Opening the function bar hides the flip toggle and stops the preview. It calls the
        // handler directly instead of clearing isOn, so the user's choice is kept and the preview
        // resumes when the bar closes outside the one-eye panorama mode.
        if (_FunctionBarToggle.isOn)
        {
            _FlipCameraToggle.gameObject.SetActive(false);

            OnToggleFilpCamera(false);
        }
        else if (HardwareInterfaceManager.Instance.GetUIStateCacheService().GetShowMeshMode() != VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO)
        {
            _FlipCameraToggle.gameObject.SetActive(true);

            if (_FlipCameraToggle.isOn)
            {
                OnToggleFilpCamera(true);
            }
        }
    }

    public override void ShowHideOperationContent(bool b)
    {
        base.ShowHideOperationContent(b);
        if (b)
        {
            // Only the vertical offsets change, while the horizontal ones are kept. Shown content
            // puts the toggle at 290 to 326, and hidden content puts it at 35 to 71, so its height
            // stays 36 either way.
            var offsetMin = _FlipCameraToggle.GetComponent<RectTransform>().offsetMin;
            var offsetMax = _FlipCameraToggle.GetComponent<RectTransform>().offsetMax;
            offsetMin.y = 290;
            offsetMax.y = 326;
            _FlipCameraToggle.GetComponent<RectTransform>().offsetMin = offsetMin;
            _FlipCameraToggle.GetComponent<RectTransform>().offsetMax = offsetMax;

            // Passes the same shown/hidden flag on to the flip camera.
            UIViewSingleton<VRView>.Instance.GetFlipCamera().SetUpDown(true);
        }
        else
        {
            var offsetMin = _FlipCameraToggle.GetComponent<RectTransform>().offsetMin;
            var offsetMax = _FlipCameraToggle.GetComponent<RectTransform>().offsetMax;
            offsetMin.y = 35;
            offsetMax.y = 71;
            _FlipCameraToggle.GetComponent<RectTransform>().offsetMin = offsetMin;
            _FlipCameraToggle.GetComponent<RectTransform>().offsetMax = offsetMax;

            UIViewSingleton<VRView>.Instance.GetFlipCamera().SetUpDown(false);
        }
    }
}
