/*
 * Two UI components and a view-mode panel share one pattern: user input is written to a shared
 * state store, broadcast, and then reflected back into the toggles. RZWTQualityItem applies a
 * setting when its toggle is selected. It first tries an app-side handler and otherwise caches the
 * value and sends a hardware request. RZPlayerView keeps its portrait and landscape layouts and a
 * second pair of upside-down and gravity toggles in step with the UI state cache service. Each
 * handler writes the cache, sends a message, reads the cache back and sets both its own toggles
 * and the base class toggles. Turning gravity on locks the upside toggles and, after a short
 * delay, forces upside-down to match the gravity state.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CoreFramework;
using CustomExtension;
using HardwareInterface;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One selectable option in a settings list. None of the public fields are set in this class, so
/// mItem, mValue and the parent view must be filled in before the toggle is used.
/// </summary>
public class RZWTQualityItem : UIView
{
    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;
    public SettingPageConfig.SettingItem mItem;
    public SettingPageConfig.OpionTable.OptionItem mOptionItem;
    public ENUM_COMMAND_DEF mCmd;
    public int mValue;

    public LocalizedText mTitle;
    public Toggle mToggle;

    protected override void Start()
    {
        base.Start();
        // The title is localised only when an option item was assigned; otherwise it keeps its
        // existing text.
        if(mOptionItem != null)
        {
            mTitle.SetLocalizationName(mOptionItem._Name);
        }
        // A selected option gets a fully opaque title and an unselected one gets alpha 0.5.
        // OnToggle repeats this so the look follows later changes.
        if(mToggle.isOn)
        {
            mTitle.color = new Color(255, 255, 255, 1f);
        }else if(!mToggle.isOn)
        {
            mTitle.color = new Color(255, 255, 255, 0.5f);
        }
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        if(mToggle)
        {
            // The listener is added on enable and cleared on disable, so a disabled item does not
            // react to toggle changes.
            mToggle.onValueChanged.AddListener(OnToggle);
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if(mToggle)
        {
            // RemoveAllListeners drops every runtime listener on this toggle, not only OnToggle.
            mToggle.onValueChanged.RemoveAllListeners();
        }
    }
    
    public void OnToggle(bool b)
    {
        // Only selection triggers a command; turning the toggle off just dims the title.
        if(b)
        {
            // When DoAppCmd returns true, the app has handled the setting itself. Only when it
            // returns false is the value sent as a device command.
            if(!PISettingDeviceParser.DoAppCmd(mItem, mValue, mParentDeviceInfoItemBaseView))
            {
                OptionItemSelectEvent(mItem, mValue);
            }
        }
        if(mToggle.isOn)
        {
            mTitle.color = new Color(255, 255, 255, 1f);
        }else if(!mToggle.isOn)
        {
            mTitle.color = new Color(255, 255, 255, 0.5f);
        }
    }
    private void OptionItemSelectEvent(SettingPageConfig.SettingItem item, int value)
    {
        ENUM_COMMAND_DEF cmd = item._EnumCmdReq;
        // Items with no request command are display-only, so nothing is cached or sent.
        if (cmd == ENUM_COMMAND_DEF.NONE)
            return;
        // The cached value is updated before the request is issued.
        PISettingDeviceParser.SetValueByCmd(cmd, value);
        HardwareInterfaceManager.Instance.Req_Command(cmd, value);
    }
}

/// <summary>
/// Player screen with separate portrait and landscape control panels. It adds a second pair of
/// upside-down and gravity toggles (the V suffix), which are kept mirrored with the base class's
/// mUpsideToggle and mGravityToggle.
/// </summary>
public class RZPlayerView : PIPlayerView 
{
    [Space(10)]
    public RectTransform _TopControlRectTransform;
    public RectTransform _VideoPlayerBarRectTransform;
    public RectTransform _LandscapeTransform;
    public RectTransform _PortraitTransform;

    [Space(10)]
    public Toggle mUpsideToggleV;
    public Toggle mGravityToggleV;
    [Space(10)]
    public Button mDeleteBtnV;
    public Button mShareBtnV;
    public Button mPatternBtnV;

    protected override void OnEnable()
    {
        base.OnEnable();
        // While this player is shown, the view-mode picker is limited to these five mesh modes.
        UIViewSingleton<ViewModeView>.Instance.SetAvaliableViewMode(VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN,
             VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT,
            VRView.ENUM_SHOWMESH_MODE.SMT_ASTEROID,
             VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO,
             VRView.ENUM_SHOWMESH_MODE.SMT_VR);
        
        mShareBtnV.onClick.AddListener(OnShare);
        mDeleteBtnV.onClick.AddListener(OnDelete);
        mPatternBtnV.onClick.AddListener(OnPattern);
        
        mUpsideToggleV.onValueChanged.AddListener(OnToggleUpside);
        // isOn is set before the listener is attached, so restoring the cached gravity state here
        // does not call OnToggleGravity.
        mGravityToggleV.isOn = HardwareInterfaceManager.Instance.GetUIStateCacheService().GetUseGravity();
        mGravityToggleV.onValueChanged.AddListener(OnToggleGravity);
        
        // Each time the player is enabled, it starts in the portrait layout.
        HardwareInterfaceManager.Instance.GetRemoteDeviceService().SetDefaultPortraitOrientation();
        SetPortrait();
            
        var mode = UIViewSingleton<VRView>.Instance._CurrentMeshMode;
        mGravityToggleV.gameObject.SetActive(mode == VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN);
        
        var b= HardwareInterfaceManager.Instance.GetUIStateCacheService().GetCamDirDown();
        mUpsideToggleV.ChangeValuewithoutNotify(b, OnToggleUpside);
        // The view-mode panel is moved under mTopBar at this fixed anchored offset.
        var pos = new Vector2(0, -835);
        UIViewSingleton<ViewModeView>.Instance.SetPos(mTopBar,pos);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Listeners are removed first, so the resets below do not fire handlers through the V
        // toggles.
        mShareBtnV.onClick.RemoveAllListeners();
        mDeleteBtnV.onClick.RemoveAllListeners();
        mPatternBtnV.onClick.RemoveAllListeners();
        
        mUpsideToggleV.onValueChanged.RemoveAllListeners();
        mGravityToggleV.onValueChanged.RemoveAllListeners();

        SetPortrait();
        
        // Both upside toggles are re-enabled here in case gravity had locked them.
        mUpsideToggle.enabled = true;
        mUpsideToggleV.enabled = true;

        // This resets gravity and upside-down to off in the cache and broadcasts both. The delayed
        // upside update is skipped if the object is no longer active in the hierarchy.
        OnToggleGravity(false);
        OnToggleUpside(false);
    }

    protected override void OnChangeVRMode(C2C_Change_VRMode msg)
    {
        base.OnChangeVRMode(msg);
        mGravityToggleV.gameObject.SetActive(msg._Mode == VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN);
        // In the inside-sphere mode, the upside toggles are locked while gravity is on. Every
        // other mode unlocks them.
        if(msg._Mode == VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN)
        {
            var b = HardwareInterfaceManager.Instance.GetUIStateCacheService().GetUseGravity();
            mUpsideToggle.enabled = !b;
            mUpsideToggleV.enabled = !b;
        }else
        {
            mUpsideToggle.enabled = true;
            mUpsideToggleV.enabled = true;
        }
    }

    void OnChangeScreenOrientation(N_Broadcast_ChangeScreenOrientation msg)
    {
        // Both portrait orientations share one layout and both landscape orientations share
        // another. Other values, such as AutoRotation, leave the layout unchanged.
        if (msg._Orientation == ScreenOrientation.Portrait || msg._Orientation == ScreenOrientation.PortraitUpsideDown)
        {
            SetPortrait();
        }
        else if (msg._Orientation == ScreenOrientation.LandscapeRight || msg._Orientation == ScreenOrientation.LandscapeLeft)
        {
            SetLandscape();
        }
    }

    private void SetLandscape()
    {
        // The CanvasScaler reference resolution is reordered so the longer side is the width; for
        // example, 1080x1920 becomes 1920x1080. A value that is already landscape stays the same,
        // so repeated calls change nothing.
        float x = gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.x;
        float y = gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.y;
        float width = Mathf.Max(x, y);
        float height = Mathf.Min(x, y);
        gameObject.GetComponentInParent<CanvasScaler>().referenceResolution = new Vector2(width, height);

        // In landscape the player bar spans 94 to 154 above its anchors. This is the same 60-unit
        // height as the 192 to 252 band used in portrait.
        _VideoPlayerBarRectTransform.offsetMin = new Vector2(_VideoPlayerBarRectTransform.offsetMin.x, 94f);
        _VideoPlayerBarRectTransform.offsetMax = new Vector2(_VideoPlayerBarRectTransform.offsetMax.x, 154f);
                
        _LandscapeTransform.gameObject.SetActive(true);
        _PortraitTransform.gameObject.SetActive(false);
        _VideoPlayerBarRectTransform.gameObject.SetActive(true);

        // The switch bar is hidden in landscape and shown in portrait.
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
    }

    void SetPortrait()
    {
        float x = gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.x;
        float y = gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.y;
        // This mirrors SetLandscape: the longer side becomes the height, so 1920x1080 becomes
        // 1080x1920.
        float height = Mathf.Max(x, y);
        float width = Mathf.Min(x, y);
        gameObject.GetComponentInParent<CanvasScaler>().referenceResolution = new Vector2(width, height);

        _VideoPlayerBarRectTransform.offsetMin = new Vector2(_VideoPlayerBarRectTransform.offsetMin.x, 192f);
        _VideoPlayerBarRectTransform.offsetMax = new Vector2(_VideoPlayerBarRectTransform.offsetMax.x, 252f);

        _VideoPlayerBarRectTransform.gameObject.SetActive(true);
        _LandscapeTransform.gameObject.SetActive(false);
        _PortraitTransform.gameObject.SetActive(true);

        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
    }

    /// <summary>
    /// Called before the screen orientation is forced. Nothing here shows the panels again, so a
    /// later SetPortrait or SetLandscape has to restore them.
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
        // The orientation is applied only when it differs from the current screen orientation, so
        // panels are not hidden for a no-op. FaceUp, FaceDown and Unknown are ignored.
        if (msg._Orientation == DeviceOrientation.LandscapeLeft)
        {
            if(Screen.orientation != ScreenOrientation.LandscapeLeft)
            {
                SetAllHide();
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
        }
        else if (msg._Orientation == DeviceOrientation.LandscapeRight)
        {
            if(Screen.orientation != ScreenOrientation.LandscapeRight)
            {
                SetAllHide();
                Screen.orientation = ScreenOrientation.LandscapeRight;
            }
        }
        else if (msg._Orientation == DeviceOrientation.Portrait)
        {
            if(Screen.orientation != ScreenOrientation.Portrait)
            {
                SetAllHide();
                Screen.orientation = ScreenOrientation.Portrait;
            }
        }
        else if (msg._Orientation == DeviceOrientation.PortraitUpsideDown)
        {
            if(Screen.orientation != ScreenOrientation.PortraitUpsideDown)
            {
                SetAllHide();
                Screen.orientation = ScreenOrientation.PortraitUpsideDown;
            }
        }
    }

    protected override void OnToggleUpside(bool isOn)
    {
        // The value is written to the cache and broadcast, then read back, and both toggles are
        // set from the cached value.
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetCamDirDown(isOn);
        Bool_Base_Msg.Send<C2C_CamDirUpDown>(isOn);
        var b = HardwareInterfaceManager.Instance.GetUIStateCacheService().GetCamDirDown();
        // Setting isOn raises onValueChanged only when the value actually changes, so any re-entry
        // stops once both toggles match the cache.
        if(b)
        {
            mUpsideToggleV.isOn = true;
            mUpsideToggle.isOn = true;
        }else
        {
            mUpsideToggleV.isOn = false;
            mUpsideToggle.isOn = false;
        }
    }
    
    protected override void OnToggleGravity(bool isOn)
    {       
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetUseGravity(isOn);
        Bool_Base_Msg.Send<C2C_OpenCloseGravity>(isOn);
        var b = HardwareInterfaceManager.Instance.GetUIStateCacheService().GetUseGravity();
        if(b)
        {
            mGravityToggleV.isOn = true;
            mGravityToggle.isOn = true;
            // While gravity is on, upside-down cannot be changed by hand.
            mUpsideToggle.enabled = false;
            mUpsideToggleV.enabled = false;

            // StartCoroutine needs an active GameObject. If the object has been deactivated, the
            // follow-up upside update is skipped.
            if(gameObject.activeInHierarchy)
            {
                StartCoroutine(DelayPostGravity(true));
            }
        }else
        {
            mGravityToggleV.isOn = false;
            mGravityToggle.isOn = false;
            mUpsideToggle.enabled = true;
            mUpsideToggleV.enabled = true;
            if(gameObject.activeInHierarchy)
            {
                StartCoroutine(DelayPostGravity(false));
            }
        }
    }
    IEnumerator DelayPostGravity(bool b)
    {
        // The coroutine waits one frame and then for the end of the following frame. It then
        // copies the gravity state into upside-down: gravity on forces upside-down on, and gravity
        // off forces it off.
        yield return 0;
        yield return new WaitForEndOfFrame();
        if(b)
        {
            OnToggleUpside(true);
        }else
        {
            OnToggleUpside(false);
        }
    }
    protected override void UpdateTopToggle()
    {
        // Both states are read from the cache and pushed into the V toggles. The gravity toggle is
        // shown only when the cached mesh mode is inside-sphere.
        var b = HardwareInterfaceManager.Instance.GetUIStateCacheService().GetCamDirDown();
        mUpsideToggleV.ChangeValuewithoutNotify(b, OnToggleUpside);
        var c = HardwareInterfaceManager.Instance.GetUIStateCacheService().GetUseGravity();
        mGravityToggleV.ChangeValuewithoutNotify(c, OnToggleGravity);
        mGravityToggleV.gameObject.SetActive(HardwareInterfaceManager.Instance.GetUIStateCacheService().GetShowMeshMode() == VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN);
    }
}

/// <summary>
/// View-mode picker whose open and close animation depends on how many modes are available.
/// </summary>
public class RZViewModeView : ViewModeView
{
    protected override void OnToggleModeGroup(bool b)
    {
        var count = GetAvaliableViewModeCount();
        if (b == true)
        {
            if (_Animator != null)
            {
                // Animator state names include the mode count; for example, five available modes
                // play Open5 or Close5. Without an Animator, nothing happens.
                _Animator.Play("Open" + count.ToString());
            }
        }
        else
        {
            if (_Animator != null)
            {
                _Animator.Play("Close" + count.ToString());
            }
        }
    }
    public override void SetPos(Transform tfParent,Vector2 position)
    {
        // The panel is shown, moved under tfParent and placed at position in the parent's anchor
        // space, then marked active.
        Show();
        RectTransform rect = GetComponent<RectTransform>();
        rect.SetParent(tfParent);
        rect.anchoredPosition = position;


        isActive = true;
    }

    public override void ShowGroup(bool isShow)
    {

    }
}
