/*
 * Player screen for media playback. On enable it limits the selectable view modes, wires its
 * buttons, volume slider and orientation messages, resets flipping and syncs the slider to the
 * current decoder's volume. On disable it undoes the wiring and returns to portrait with gravity
 * and upside-down off. Screen-orientation broadcasts switch between landscape and portrait
 * layouts, while device-orientation broadcasts, when gravity is off, hide all layouts and rotate
 * the screen. Back navigation closes an open share panel first, otherwise resets the board UVs and
 * shows the file system.
 */
using CoreFramework;
using HardwareInterface;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static VRView;

public class RALSADEXPlayerView : PIPlayerView
{
    public RectTransform _TopControlRectTransform;
    public RectTransform _VideoPlayerBarRectTransform;
    public RectTransform _LandscapeTransform;
    public RectTransform _PortraitTransform;

    /// <summary>
    /// Reset in OnEnable and advanced every frame in Update; OnBack acts only when its TimeOutCount
    /// is above 1.
    /// </summary>
    private CrudeElapsedTimer _EscTimer = new CrudeElapsedTimer(1f);

    public GameObject mAutoShareView;

    public Button vesionBtn;
    public GameObject vesionObj;
    public Text vesionTex;
    public Button closeBtn;
    public Slider _Slider;
    public Button operationBtn;
    bool mOldUpDown = false;
    float _seliderValue;
   [HideInInspector]
    public bool mIsPortrit = false;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // Start runs after the first OnEnable, so on first enable the saved PlayerPrefs volume
        // replaces the decoder volume OnEnable put on the slider.
        StartCoroutine(VideoVolume());
    }

    IEnumerator VideoVolume()
    {
        // When "sliderValue" was never saved, the volume starts at full, the player's own default.
        float _value = PlayerPrefs.GetFloat("sliderValue", 1f);
        // Uses the same first two arguments as OnSliderValueChanged, so startup and slider changes
        // set the same volume target.
        RALSADEXVolume.SetValue(1, 0, _value);
        // OnEnable has already attached OnSliderValueChanged, so if this changes the slider value
        // the listener fires and saves it again.
        _Slider.value = _value;
        yield return 0;
    }

    protected override void OnEnable()
    {
        // Restarting the timer makes OnBack ignore presses until TimeOutCount climbs above 1
        // again.
        _EscTimer.Reset();
        mBackBtn.onClick.AddListener(OnReturn);
        base.OnEnable();

        // Only these mesh modes are offered while this view is active.
        ViewModeView.Instance.SetAvaliableViewMode(new ENUM_SHOWMESH_MODE[]{
			ENUM_SHOWMESH_MODE.SMT_ONED,
			ENUM_SHOWMESH_MODE.SMT_TWOD,
			ENUM_SHOWMESH_MODE.SMT_SPHERE_IN,
			ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT,
			ENUM_SHOWMESH_MODE.SMT_CYLINDER_OUT,
			ENUM_SHOWMESH_MODE.SMT_NORMAL,
			ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO,
			ENUM_SHOWMESH_MODE.SMT_ASTEROID,
        });

        ViewModeView.Instance.SetPos(mTopBar, new Vector2(0, 0));

        vesionBtn.onClick.AddListener(VesionInformation);
        closeBtn.onClick.AddListener(ClosevesionObj);
        operationBtn.onClick.AddListener(OpreationOfInternet);
        _Slider.onValueChanged.AddListener(OnSliderValueChanged);

        // Each message listener added here is removed in OnDisable, so repeated enables do not
        // stack handlers.
        Message.AddListener<N_Broadcast_ChangeScreenOrientation>(OnChangeScreenOrientation);
        Message.AddListener<N_Broadcast_ChangeDeviceOrientation>(OnChangeDeviceOrientation);

        Message.AddListener<C2C_Play_File>(OnPlayFile);

        HardwareInterfaceManager.Instance.GetRemoteDeviceService().SetDefaultPortraitOrientation();

        PanoBoardRenderMaterialManager.Instance.SetUpsideDown(false);
        PanoBoardRenderMaterialManager.Instance.SetXFlip(false);

        mAutoShareView.SetActive(false);
        mGravityToggle.gameObject.SetActive(false);

        // An explicit cast: a null decoder skips the sync, but a decoder of another type would
        // throw.
        AVProMediaPlayerCtrl videoPlayer = (AVProMediaPlayerCtrl)MonoSingleton<DecoderManager>.Instance.GetCurrentDecoder();
        if (videoPlayer != null)
        {
            _Slider.value = videoPlayer._mediaPlayer.Control.GetVolume();
        }

        _seliderValue = _Slider.value;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Message.RemoveListener<N_Broadcast_ChangeScreenOrientation>(OnChangeScreenOrientation);
        Message.RemoveListener<N_Broadcast_ChangeDeviceOrientation>(OnChangeDeviceOrientation);
        Message.RemoveListener<C2C_Play_File>(OnPlayFile);
        // Leaving the view restores the portrait layout and turns gravity and upside-down off,
        // which also updates the cached UI state and sends both messages.
        SetPortrait();
        mUpsideToggle.enabled = true;
        // During OnDisable the object is normally no longer active in the hierarchy, so
        // OnToggleGravity skips its delayed coroutine here.
        OnToggleGravity(false);
        OnToggleUpside(false);
        vesionBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
        operationBtn.onClick.RemoveAllListeners();
        mBackBtn.onClick.RemoveAllListeners();
    }


    public override void UpdateUI(List<RawFile> listFile, RawFile file, RawFile.LocationFlags location)
    {
        base.UpdateUI(listFile, file, location);
    }

    protected void OnPlayFile(C2C_Play_File msg)
    {
        var rawFile = msg._Files[msg._StartIndex];
        if (rawFile == null)
            return;
    }


    void ModeOneUpsideToggle()
    {
        var vr_mesh_mode = ViewModeView.Instance._CurrentMeshMode;
        if (vr_mesh_mode == ENUM_SHOWMESH_MODE.SMT_ONED)
        {
            mUpsideToggle.gameObject.SetActive(false);
        }
    }

    void OnShiftHalf()
    {
        RawFile curModel = GetCurrentFile();

        PanoBoardRenderMaterialManager.Instance.ShiftCurrentFrame(curModel);
    }

    protected override void OnChangeVRMode(C2C_Change_VRMode msg)
    {
        base.OnChangeVRMode(msg);
    }

    private void OnChangeScreenOrientation(N_Broadcast_ChangeScreenOrientation msg)
    {
        // Landscape and LandscapeLeft are the same Unity value; orientations in neither group,
        // such as AutoRotation, change nothing.
        if (msg._Orientation == ScreenOrientation.Landscape || msg._Orientation == ScreenOrientation.LandscapeRight)
        {
            SetLandscape();
        }
        else if (msg._Orientation == ScreenOrientation.Portrait || msg._Orientation == ScreenOrientation.PortraitUpsideDown)
        {
            SetPortrait();
        }
    }

    public virtual void SetLandscape()
    {
        mIsPortrit = false;

        // Puts the larger reference dimension on x: 1080 x 1920 becomes 1920 x 1080, and a
        // resolution already wider than tall stays as it is.
        float orix = base.gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.x;
        float oriy = base.gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.y;
        float refx = Mathf.Max(orix, oriy);
        float refy = Mathf.Min(orix, oriy);
        base.gameObject.GetComponentInParent<CanvasScaler>().referenceResolution = new Vector2(refx, refy);

        // Pins the bar's bottom edge to its anchor and its top 86 units above, keeping the
        // horizontal offsets.
        _VideoPlayerBarRectTransform.offsetMin = new Vector2(_VideoPlayerBarRectTransform.offsetMin.x, 0);
        _VideoPlayerBarRectTransform.offsetMax = new Vector2(_VideoPlayerBarRectTransform.offsetMax.x, 86);
        _LandscapeTransform.gameObject.SetActive(true);
        _PortraitTransform.gameObject.SetActive(false);
        _VideoPlayerBarRectTransform.gameObject.SetActive(true);

        // The switch bar is hidden in landscape and shown in portrait.
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
    }

    void SetPortrait()
    {
        mIsPortrit = true;
        _VideoPlayerBarRectTransform.gameObject.SetActive(true);
        _LandscapeTransform.gameObject.SetActive(false);
        _PortraitTransform.gameObject.SetActive(true);

        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
    }

    /// <summary>
    /// Hides every layout before a screen rotation; OnChangeScreenOrientation shows the matching
    /// one again when that broadcast arrives.
    /// </summary>
    void SetAllHide()
    {
        _VideoPlayerBarRectTransform.gameObject.SetActive(false);
        _LandscapeTransform.gameObject.SetActive(false);
        _PortraitTransform.gameObject.SetActive(false);

        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
    }


    void OnChangeDeviceOrientation(N_Broadcast_ChangeDeviceOrientation msg)
    {
        // With gravity on, device rotation never turns the screen here.
        if (HardwareInterface.HardwareInterfaceManager.Instance.GetUIStateCacheService().GetUseGravity())
        {
            return;
        }


        if (msg._Orientation == DeviceOrientation.LandscapeLeft)
        {
            // Unlike the other three orientations, LandscapeLeft rotates the screen even in SMT_VR
            // mode.
            if (Screen.orientation != ScreenOrientation.Landscape)
            {
                SetAllHide();
                Screen.orientation = ScreenOrientation.Landscape;
            }
        }
        else if (msg._Orientation == DeviceOrientation.LandscapeRight)
        {
            // Each branch acts only when the screen is not already in the target orientation, so
            // repeated device events cause no extra hide and rotate.
            if (Screen.orientation != ScreenOrientation.LandscapeRight)
            {
                if (ViewModeView.Instance._CurrentMeshMode == ENUM_SHOWMESH_MODE.SMT_VR)
                {
                    return;
                }

                SetAllHide();
                Screen.orientation = ScreenOrientation.LandscapeRight;
            }
        }
        else if (msg._Orientation == DeviceOrientation.Portrait)
        {
            if (Screen.orientation != ScreenOrientation.Portrait)
            {
                if (ViewModeView.Instance._CurrentMeshMode == ENUM_SHOWMESH_MODE.SMT_VR)
                {
                    return;
                }

                SetAllHide();

                Screen.orientation = ScreenOrientation.Portrait;
            }
        }
        else if (msg._Orientation == DeviceOrientation.PortraitUpsideDown)
        {
            if (Screen.orientation != ScreenOrientation.PortraitUpsideDown)
            {
                if (ViewModeView.Instance._CurrentMeshMode == ENUM_SHOWMESH_MODE.SMT_VR)
                {
                    return;
                }

                SetAllHide();

                Screen.orientation = ScreenOrientation.PortraitUpsideDown;
            }
        }
    }

    protected override void OnToggleUpside(bool isOn)
    {

        // The toggle is set from the value read back from the cache rather than from isOn
        // directly.
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetCamDirDown(isOn);

        Bool_Base_Msg.Send<C2C_CamDirUpDown>(isOn);

        if (HardwareInterfaceManager.Instance.GetUIStateCacheService().GetCamDirDown())
        {
            mUpsideToggle.isOn = true;
        }
        else
        {
            mUpsideToggle.isOn = false;
        }
    }


    protected override void OnToggleGravity(bool isOn)
    {

        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetUseGravity(isOn);

        Bool_Base_Msg.Send<C2C_OpenCloseGravity>(isOn);

        if (HardwareInterfaceManager.Instance.GetUIStateCacheService().GetUseGravity())
        {
            mGravityToggle.isOn = true;

            // The upside-down toggle cannot be used while gravity is on.
            mUpsideToggle.enabled = false;

            // Coroutines can only start on an active object, so the delayed upside update is
            // skipped when inactive.
            if (this.gameObject.activeInHierarchy)
                StartCoroutine(DelayPostGravity(true));

        }
        else
        {
            mGravityToggle.isOn = false;

            mUpsideToggle.enabled = true;

            if (this.gameObject.activeInHierarchy)
                StartCoroutine(DelayPostGravity(false));
        }
    }

    IEnumerator DelayPostGravity(bool b)
    {
        // Waits one frame, then to the end of the next, before setting upside-down to match
        // gravity: on with gravity on, off with gravity off.
        yield return 0;
        yield return new WaitForEndOfFrame();

        if (b)
        {
            OnToggleUpside(true);
        }
        else
        {
            OnToggleUpside(false);
        }
    }

    protected override void UpdateTopToggle()
    {
        // Keeps the gravity toggle hidden whenever the base view refreshes its top toggles.
        mGravityToggle.gameObject.SetActive(false);
    }
    protected override void OnShare()
    {
        base.OnShare();
    }

    protected override void SetTitle(string text)
    {
        base.SetTitle(text);
    }

    protected override void OnPreBtn()
    {
        // Both buttons are disabled and playback stopped before the delayed switch in DelayButton.
        mPreBtn.interactable = false;
        mNextBtn.interactable = false;

        this.ControllerInstance<PIPlayerController>()._ActivePlayerController.Stop();
        StartCoroutine(DelayButton(false));
    }

    protected override void OnNextBtn()
    {
        mPreBtn.interactable = false;
        mNextBtn.interactable = false;

        this.ControllerInstance<PIPlayerController>()._ActivePlayerController.Stop();
        StartCoroutine(DelayButton(true));
    }
    /// <summary>
    /// Both buttons stay disabled for 0.8 s in total, 0.5 s before the switch (to the next file, or
    /// the previous one) and 0.3 s after, so presses cannot overlap a switch.
    /// </summary>
    System.Collections.IEnumerator DelayButton(bool next)
    {
        yield return new WaitForSeconds(0.5f);
        if (next)
            this.ControllerInstance<PIPlayerController>()._ActivePlayerController.PlayNext();
        else
            this.ControllerInstance<PIPlayerController>()._ActivePlayerController.PlayPre();
        yield return new WaitForSeconds(0.3f);
        mNextBtn.interactable = true;
        mPreBtn.interactable = true;
    }
    void VesionInformation()
    {
        vesionObj.gameObject.SetActive(true);
        // Shows the localized version label followed by the BUNDLE_VERSION value from the app info
        // config.
        vesionTex.text = Singleton<LocalizationConfig>.Instance.GetStringByName("setting_version") + " " + Singleton<AppInfoConfig>.Instance.GetValueByKey("BUNDLE_VERSION");
    }

    void ClosevesionObj()
    {
        vesionObj.gameObject.SetActive(false);
    }

    void OnSliderValueChanged(float f)
    {
        // Reads _Slider.value rather than f; both hold the new value. Each change is written to
        // PlayerPrefs and saved at once, which VideoVolume reads at the next start.
        RALSADEXVolume.SetValue(1, 0, _Slider.value);
        float _value = _Slider.value;
        PlayerPrefs.SetFloat("sliderValue", _value);
        PlayerPrefs.Save();
    }

    public override void OnBack()
    {

        // Same steps as OnReturn, but only once the escape timer allows it.
        if (_EscTimer.TimeOutCount > 1)
        {
            // An open share panel takes the back action: it is closed and the view stays.
            if (MonoSingleton<PIShareManager>.Instance.IsShow())
            {
                MonoSingleton<PIShareManager>.Instance.Close();
                return;
            }

            // Clears the board UVs before the file system view is shown.
            PanoBoardRenderMaterialManager.Instance.ReSetUV(null);

            Simple_Msg.Send<V2V_Show_FileSystem>();
        }
    }

    public void OnReturn()
    {
        if (MonoSingleton<PIShareManager>.Instance.IsShow())
        {
            MonoSingleton<PIShareManager>.Instance.Close();
            return;
        }

        PanoBoardRenderMaterialManager.Instance.ReSetUV(null);

        Simple_Msg.Send<V2V_Show_FileSystem>();
    }

    public override void Update()
    {
        _EscTimer.Advance(Time.deltaTime);

        // Records a press position only when the press is not over UI, checking both the mouse
        // pointer and touch 0; a release clears it to zero.
        if (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
        {
            mMouseButtonDownPos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            mMouseButtonDownPos = Vector3.zero;
        }

        UpdateDownloadProgress();

    }

    private void OpreationOfInternet()
    {
        // Index 0 opens the Chinese help page and 1 the other help page, both under the
        // PlayerHelpHost setting; any other index opens nothing.
        if (RALSADEXFileSystemView._languageToggleIndex == 0)
        {
            Application.OpenURL(AppSettings.Get("PlayerHelpHost", "http://support.example") + "/help_CN.html");
        }
        else if (RALSADEXFileSystemView._languageToggleIndex == 1)
        {
            Application.OpenURL(AppSettings.Get("PlayerHelpHost", "http://support.example") + "/help.html");
        }
    }
}
