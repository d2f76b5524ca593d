/*
 * UI panel of toggles that each pick a VRView mesh display mode. A toggle turned on sends a
 * C2C_Change_VRMode message carrying the mode mapped to it in toggle2Mode. The panel also listens
 * for that message, stores the mode in the UI state cache service and moves the Checkmark child to
 * the matching toggle. SetAvaliableViewMode hides and reorders the toggles. SetPos and Hide
 * bracket an active period, and Hide restores the saved mode and portrait orientation only within
 * that period.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using CoreFramework;

/// <summary>
/// 旧版  暂不使用
/// </summary>
public class ViewModeView : UIViewSingleton<ViewModeView>
{
    public Toggle _ShowGroup_Toggle = null;
    public GameObject _viewmodeGroup_go = null;
    public Toggle _asteroid_Toggle = null;
    public Toggle _spherein_Toggle = null;
    public Toggle _sphereout_Toggle = null;
    public Toggle _vr_Toggle = null;
    public Toggle _pano_Toggle = null;
    public Toggle _twoD_Toggle = null;
    public Toggle _oneD_Toggle = null;
    public Toggle _cylinderOut_Toggle = null;
    public Toggle _normal_Toggle = null;
    public Animator _Animator = null;

    /// <summary>
    /// Backing store that the toggle2Mode property fills through GetOrCreateObject.
    /// </summary>
    private StaticDictionary<Toggle, VRView.ENUM_SHOWMESH_MODE> _Toggle2Mode;
    /// <summary>
    /// Each access builds a dictionary from the assigned toggles, skipping null fields. Callers
    /// look it up both by toggle (giving a mode) and by mode (giving a toggle). Assigning one
    /// Toggle to two fields makes Dictionary.Add throw.
    /// </summary>
    private StaticDictionary<Toggle, VRView.ENUM_SHOWMESH_MODE> toggle2Mode
    {
        get
        {
            var dic = new Dictionary<Toggle, VRView.ENUM_SHOWMESH_MODE>();
            if (_asteroid_Toggle)
            {
                dic.Add(_asteroid_Toggle, VRView.ENUM_SHOWMESH_MODE.SMT_ASTEROID);
            }
            if (_spherein_Toggle)
            {
                dic.Add(_spherein_Toggle, VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN);
            }
            if (_sphereout_Toggle)
            {
                dic.Add(_sphereout_Toggle, VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT);
            }
            if (_vr_Toggle)
            {
                dic.Add(_vr_Toggle, VRView.ENUM_SHOWMESH_MODE.SMT_VR);
            }
            if (_pano_Toggle)
            {
                dic.Add(_pano_Toggle, VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO);
            }
            if (_twoD_Toggle)
            {
                dic.Add(_twoD_Toggle, VRView.ENUM_SHOWMESH_MODE.SMT_TWOD);
            }
            if (_oneD_Toggle)
            {
                dic.Add(_oneD_Toggle, VRView.ENUM_SHOWMESH_MODE.SMT_ONED);
            }
            if (_cylinderOut_Toggle)
            {
                dic.Add(_cylinderOut_Toggle, VRView.ENUM_SHOWMESH_MODE.SMT_CYLINDER_OUT);
            }
            if (_normal_Toggle)
            {
                dic.Add(_normal_Toggle, VRView.ENUM_SHOWMESH_MODE.SMT_NORMAL);
            }

            return this._Toggle2Mode.GetOrCreateObject(dic);
        }
    }

    /// <summary>
    /// Set by SetPos and cleared by Hide; ResetState does nothing unless it is true.
    /// </summary>
    protected bool isActive = false;

    /// <summary>
    /// Reads through to the UI state cache each time instead of storing the mode here.
    /// </summary>
    public VRView.ENUM_SHOWMESH_MODE _CurrentMeshMode { get { return HardwareInterface.HardwareInterfaceManager.Instance.GetUIStateCacheService().GetShowMeshMode(); } }

    protected override void Awake()
    {
        base.Awake();


        if (_ShowGroup_Toggle)
        {
            _ShowGroup_Toggle.onValueChanged.AddListener(OnToggleModeGroup);
        }

        if (_asteroid_Toggle)
        {
            _asteroid_Toggle.onValueChanged.AddListener(OnToggleAsteroid);
        }

        if (_spherein_Toggle)
        {
            _spherein_Toggle.onValueChanged.AddListener(OnToggleSpherein);
        }

        if (_sphereout_Toggle)
        {
            _sphereout_Toggle.onValueChanged.AddListener(OnToggleSphereout);

        }

        if (_vr_Toggle)
        {
            _vr_Toggle.onValueChanged.AddListener(OnToggleVR);
        }

        if (_pano_Toggle)
        {
            _pano_Toggle.onValueChanged.AddListener(OnTogglePANO);
        }

        if (_cylinderOut_Toggle)
        {
            _cylinderOut_Toggle.onValueChanged.AddListener(OnToggleCylinder);
        }

        if (_normal_Toggle)
        {
            _normal_Toggle.onValueChanged.AddListener(OnToggleNormal);
        }

        if (_twoD_Toggle)
        {
            _twoD_Toggle.onValueChanged.AddListener(OnToggleTwoD);
        }

        if (_oneD_Toggle)
        {
            _oneD_Toggle.onValueChanged.AddListener(OnToggleOneD);
        }

        // Runs after the toggle listeners are registered, so if the toggle was off this fires
        // OnToggleSpherein and sends SMT_SPHERE_IN. This class's own message listener is added
        // only on the next line.
        _spherein_Toggle.isOn = true;

        CoreFramework.Message.AddListener<C2C_Change_VRMode>(OnChangeVRMode);
    }

    protected override void Start()
    {
        base.Start();
    }
    /// <summary>
    /// Removes the message listener and each toggle listener, mirroring the registrations in Awake.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        CoreFramework.Message.RemoveListener<C2C_Change_VRMode>(OnChangeVRMode);
        if (_ShowGroup_Toggle)
        {
            _ShowGroup_Toggle.onValueChanged.RemoveListener(OnToggleModeGroup);
        }

        if (_asteroid_Toggle)
        {
            _asteroid_Toggle.onValueChanged.RemoveListener(OnToggleAsteroid);
        }

        if (_spherein_Toggle)
        {
            _spherein_Toggle.onValueChanged.RemoveListener(OnToggleSpherein);
        }

        if (_sphereout_Toggle)
        {
            _sphereout_Toggle.onValueChanged.RemoveListener(OnToggleSphereout);
        }

        if (_vr_Toggle)
        {
            _vr_Toggle.onValueChanged.RemoveListener(OnToggleVR);
        }

        if (_pano_Toggle)
        {
            _pano_Toggle.onValueChanged.RemoveListener(OnTogglePANO);
        }

        if (_cylinderOut_Toggle)
        {
            _cylinderOut_Toggle.onValueChanged.RemoveListener(OnToggleCylinder);
        }

        if (_normal_Toggle)
        {
            _normal_Toggle.onValueChanged.RemoveListener(OnToggleNormal);
        }

        if (_twoD_Toggle)
        {
            _twoD_Toggle.onValueChanged.RemoveListener(OnToggleTwoD);
        }

        if (_oneD_Toggle)
        {
            _oneD_Toggle.onValueChanged.RemoveListener(OnToggleOneD);
        }

    }

    /// <summary>
    /// 设置可使用的模式选项
    /// </summary>
    /// <param name="arr"></param>
    public void SetAvaliableViewMode(params VRView.ENUM_SHOWMESH_MODE[] arr)
    {
        // n is both the count of toggles shown and their next sibling index, so visible toggles
        // appear in the order of arr. For example, arr {VR, SPHERE_IN} puts the VR toggle at index
        // 0 and the sphere-in toggle at 1. Modes without a toggle are skipped.
        int n = 0;
        foreach (var mode in this.toggle2Mode.Collection.Keys) //hide all toggles
        {
            mode.transform.SetActive(false);
        }

        for (int i = 0; i != arr.Length; ++i) //show all needed toggles
        {
            VRView.ENUM_SHOWMESH_MODE mode = arr[i];
            if (this.toggle2Mode.Collection.ContainsValue(mode))
            {
                var tfToggle = this.toggle2Mode[mode].transform;
                tfToggle.SetSiblingIndex(n);
                tfToggle.SetActive(true);
                n++;
            }
        }
    }

    /// <summary>
    /// Counts toggles whose own GameObject is active (activeSelf), ignoring whether their parents
    /// are active.
    /// </summary>
    public int GetAvaliableViewModeCount() //取消可使用选项后的还剩几个选项
    {
        int n = 0;
        foreach (var toggle in this.toggle2Mode.Collection.Keys)
        {
            if (toggle.gameObject.activeSelf)
            {
                n++;
            }
        }
        return n;
    }

    public virtual void SetPos(Transform tfParent, Vector2 position)
    {
        // Shows the panel, reparents it under tfParent at the given anchored position, and marks
        // it active so Hide will restore state.
        this.Show();
        var rt = this.GetComponent<RectTransform>();
        rt.SetParent(tfParent);
        rt.anchoredPosition = position;

        this.isActive = true;
    }

    public virtual void ShowGroup(bool isShow)
    {
        // Writes isOn only when it differs, so onValueChanged and the open or close animation fire
        // only on a real change.
        if (this._ShowGroup_Toggle != null && this._ShowGroup_Toggle.isOn != isShow)
        {
            this._ShowGroup_Toggle.isOn = isShow;
        }
    }

    public override void Hide()
    {
        // ResetState runs before isActive is cleared, because it returns early when the flag is
        // false.
        this.ResetState();
        base.Hide();

        this.isActive = false;
    }

    private void ResetState() //切片段原始状态
    {
        if (!this.isActive)
            return;

        // Leaving the panel while in VR mode reverts to VRView.SavedMeshMode and turns full screen
        // off.
        if (VRView.Instance._CurrentMeshMode == VRView.ENUM_SHOWMESH_MODE.SMT_VR)
        {
            this.SendChangeVRViewMode(VRView.SavedMeshMode, isFullScreen:false);
        }

        HardwareInterface.HardwareInterfaceManager.Instance.GetRemoteDeviceService().SetDefaultPortraitOrientation();
    }

    private void Update()
    {
      
    }

    private void SendChangeVRViewMode(VRView.ENUM_SHOWMESH_MODE mode, bool isFullScreen = false)
    {
        // Toggles change the mode only through this message; the panel updates its own checkmarks
        // when the message comes back to OnChangeVRMode.
        CoreFramework.Message.Send(new C2C_Change_VRMode() { _Mode = mode, _IsFullScreen = isFullScreen });
    }
    private void OnChangeVRMode(C2C_Change_VRMode obj)
    {
        HardwareInterface.HardwareInterfaceManager.Instance.GetUIStateCacheService().SetShowMeshMode(obj._Mode);

        this.UpdateTopToggle();
    }

    private void UpdateTopToggle()
    {
        // If no toggle here maps to the cached mode, the checkmarks stay as they were. Otherwise
        // only the matching toggle's Checkmark child is active.
        var mode = HardwareInterface.HardwareInterfaceManager.Instance.GetUIStateCacheService().GetShowMeshMode();
        if (this.toggle2Mode.Collection.ContainsValue(mode))
        {
            foreach (var toggle in this.toggle2Mode.Collection.Keys)
            {
                toggle.transform.FindChild("Checkmark").SetActive(toggle == this.toggle2Mode[mode]);
            }
        }
    }

    /// <summary>
    /// With an Animator it plays the Open or Close state; without one it activates or deactivates
    /// the group object directly.
    /// </summary>
    protected virtual void OnToggleModeGroup(bool b)
    {
        if (b)
        {
            if (this._Animator)
            {
                this._Animator.Play("Open");
            }
            else
            {
                this._viewmodeGroup_go.SetActive(b);
            }
        }
        else
        {
            if (this._Animator)
            {
                this._Animator.Play("Close");
            }
            else
            {
                this._viewmodeGroup_go.SetActive(b);
            }
        }
    }

    /// <summary>
    /// Each mode handler acts only when its toggle turns on; turning a toggle off sends nothing.
    /// </summary>
    private void OnToggleAsteroid(bool b)
    {
        if (b)
        {
            this.SendChangeVRViewMode(toggle2Mode[this._asteroid_Toggle]);
        }
    }
    private void OnToggleSpherein(bool b)
    {
        if (b)
        {
            this.SendChangeVRViewMode(toggle2Mode[this._spherein_Toggle]);
        }
    }
    private void OnToggleSphereout(bool b)
    {
        if (b)
        {
            this.SendChangeVRViewMode(toggle2Mode[this._sphereout_Toggle]);
        }
    }
    private void OnToggleVR(bool b)
    {
        if (b)
        {
            this.SendChangeVRViewMode(toggle2Mode[this._vr_Toggle]);
        }
    }
    private void OnTogglePANO(bool b)
    {
        if (b)
        {
            this.SendChangeVRViewMode(toggle2Mode[this._pano_Toggle]);
        }
    }
    private void OnToggleCylinder(bool b)
    {
        if (b)
        {
            this.SendChangeVRViewMode(toggle2Mode[this._cylinderOut_Toggle]);
        }
    }
    private void OnToggleNormal(bool b)
    {
        if (b)
        {
            this.SendChangeVRViewMode(toggle2Mode[this._normal_Toggle ]);
        }
    }
    private void OnToggleTwoD(bool b)
    {
        if (b)
        {
            this.SendChangeVRViewMode(toggle2Mode[this._twoD_Toggle]);
        }
    }
    private void OnToggleOneD(bool b)
    {
        if (b)
        {
            this.SendChangeVRViewMode(toggle2Mode[this._oneD_Toggle]);
        }
    }
}
