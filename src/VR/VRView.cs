using System.Collections.Generic;
using UnityEngine;
using CoreFramework;
using HardwareInterface;

/// <summary>
/// The 3D view: one ScreenMeshBase child per show mode, of which only the current mode's is
/// shown, plus the normal camera and the Cardboard VR camera object.
/// </summary>
public class VRView : UIViewSingleton<VRView>
{
    public enum ENUM_SHOWMESH_MODE
    {
        SMT_SPHERE_IN,
        SMT_SPHERE_OUT,
        SMT_ONE_EYE_PANO,
        SMT_ASTEROID,
        SMT_VR,
        SMT_ONED,
        SMT_TWOD,
        SMT_CYLINDER_OUT,
        SMT_NORMAL,
        SMT_SINGLE_Left,
        SMT_SINGLE_Right,
    }

    /// <summary>
    /// The last mode shown on the normal camera (VR mode does not change it), to return to from VR.
    /// </summary>
    public static ENUM_SHOWMESH_MODE SavedMeshMode = ENUM_SHOWMESH_MODE.SMT_SPHERE_IN;

    public Camera mNormalCamera;
    public GameObject mVRCameraObj;

    private List<ScreenMeshBase> _ScreenMeshes;
    private FlipCamera _FlipCamera;

    public ENUM_SHOWMESH_MODE _CurrentMeshMode { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        foreach (ScreenMeshBase mesh in GetAllScreenMesh())
        {
            mesh.Init();
        }
    }

    public void Open(ENUM_SHOWMESH_MODE mode)
    {
        Show();
        SetShowMeshMode(mode);
    }

    public override void Hide()
    {
        ScreenMeshBase mesh = GetActiveScreenMesh();
        if (mesh != null)
        {
            mesh.OnClose();
        }
        mVRCameraObj.SetActive(false);
        base.Hide();
    }

    /// <summary>
    /// Stores the mode in the UI state cache (which broadcasts N_Broadcast_ShowMeshModeChanged),
    /// shows that mode's mesh and hides the others. The VR camera is switched off first; the new
    /// mesh switches it on again if it needs it.
    /// </summary>
    public void SetShowMeshMode(ENUM_SHOWMESH_MODE mode)
    {
        ScreenMeshBase old = GetActiveScreenMesh();
        if (old != null && old.mShowMeshMode != mode)
        {
            old.OnClose();
        }
        _CurrentMeshMode = mode;
        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetShowMeshMode(mode);

        EnableVRCamera(false);
        mVRCameraObj.SetActive(false);
        foreach (ScreenMeshBase mesh in GetAllScreenMesh())
        {
            if (mesh.mShowMeshMode == mode)
            {
                mesh.Show(true);
            }
            else
            {
                mesh.Hide();
            }
        }

        ScreenMeshBase active = GetActiveScreenMesh();
        if (active != null)
        {
            active.OnShowMeshModeChange();
            active.OnCameraPixelRectChange();
        }
    }

    public void ShowModeNameToast(ENUM_SHOWMESH_MODE mode)
    {
        UIViewSingleton<PIToastView>.Instance.ShowLocalizedText(mode.ToString());
    }

    public void SetNormalCameraDistance(float distance)
    {
        Vector3 pos = mNormalCamera.transform.localPosition;
        pos.z = distance;
        mNormalCamera.transform.localPosition = pos;
    }

    /// <summary>
    /// True renders through the cameras under mVRCameraObj instead of the normal camera.
    /// </summary>
    public void EnableVRCamera(bool b)
    {
        mNormalCamera.enabled = !b;
        foreach (Camera cam in mVRCameraObj.GetComponentsInChildren<Camera>(true))
        {
            cam.enabled = b;
        }
    }

    /// <summary>
    /// Sets the normalised viewport of the normal camera and its background colour.
    /// </summary>
    public void SetFullScreenMode(Rect rect, Color bgColor)
    {
        mNormalCamera.rect = rect;
        mNormalCamera.backgroundColor = bgColor;
    }

    public void OnClickCamDirToggle(bool isDown)
    {
        foreach (ScreenMeshBase mesh in GetAllScreenMesh())
        {
            mesh.OnSetCamDevDir(isDown);
        }
    }

    /// <summary>
    /// The gravity flag is already in the UI state cache; the current mesh is set up again so it
    /// attaches to or leaves the Cardboard head.
    /// </summary>
    public void OnClickGravityToggle(bool b)
    {
        if (!b)
        {
            mVRCameraObj.SetActive(false);
        }
        ScreenMeshBase mesh = GetActiveScreenMesh();
        if (mesh != null)
        {
            mesh.OnShowMeshModeChange();
        }
    }

    public ScreenMeshBase GetActiveScreenMesh()
    {
        return GetAllScreenMesh().Find(m => m.mShowMeshMode == _CurrentMeshMode);
    }

    public List<ScreenMeshBase> GetAllScreenMesh()
    {
        if (_ScreenMeshes == null)
        {
            _ScreenMeshes = new List<ScreenMeshBase>(GetComponentsInChildren<ScreenMeshBase>(true));
        }
        return _ScreenMeshes;
    }

    /// <summary>
    /// The rear-view camera, created under the normal camera on first use if the scene has none.
    /// </summary>
    public FlipCamera GetFlipCamera()
    {
        if (_FlipCamera == null)
        {
            _FlipCamera = GetComponentInChildren<FlipCamera>(true);
        }
        if (_FlipCamera == null)
        {
            GameObject go = new GameObject("FlipCamera");
            go.transform.SetParent(mNormalCamera.transform, false);
            go.AddComponent<Camera>().enabled = false;
            _FlipCamera = go.AddComponent<FlipCamera>();
        }
        return _FlipCamera;
    }

    /// <summary>
    /// File the shared view recording (USBCaptureHelper.StartRecordShare) is written to.
    /// </summary>
    public string AutoSharePath()
    {
        return Application.persistentDataPath + "/AutoShare.mp4";
    }
}
