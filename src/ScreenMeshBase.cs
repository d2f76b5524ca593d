/*
 * Shared behavior for the displayable meshes. It holds inspector limits for rotation, zoom and
 * drag, and the helpers MeshTransformManager calls each frame: Rotate, Drag, FixPosition and
 * OnCameraPixelRectChange. It also has hooks for material binding, camera direction and mesh-mode
 * changes. Init must run before Rotate or OnSetCamDevDir, because it captures the upright and
 * flipped base rotations that both reuse. Subclasses override shader choice, rotation sign,
 * position fixing or mode-change steps.
 */
using CoreFramework;
using UnityEngine;
using HardwareInterface;

public class ScreenMeshBase : MeshItemBase
{
    public VRView.ENUM_SHOWMESH_MODE mShowMeshMode;

    public bool mCanRotate;
    public bool mIsOrthographic;
    public float mSpeed;
    /// <summary>
    /// Pitch clamp range, in degrees, used by Rotate.
    /// </summary>
    public float mMinY;
    public float mMaxY;
    /// <summary>
    /// Applied through VRView.SetNormalCameraDistance when the mesh mode changes.
    /// </summary>
    public float mCameraDistance = -160;

    /// <summary>
    /// Mesh width-to-height ratio; above zero it drives camera fitting in OnCameraPixelRectChange
    /// and the horizontal limit in FixPosition.
    /// </summary>
    public float mAspectRatio;
    public bool mCanScale;
    /// <summary>
    /// Zoom bounds, usable in either order since callers take their min and max; mMaxScaleSize is
    /// overwritten by OnCameraPixelRectChange when mAspectRatio is above zero.
    /// </summary>
    public float mMaxScaleSize;
    public float mMinScaleSize;

    public bool mCanDrag;

    public bool mIsFlipByForwardAxis;

	//是否需要改变宽高比（横竖屏切换的时候）
	public bool IsChangeByOrientation = false;
	/// <summary>
	/// Copied into mMinScaleSize by OnOrientationChange.
	/// </summary>
	public float mPortraitMinScaleSize;
	public float mLandscapeMinScaleSize;

    [HideInInspector]public Quaternion mOrgQuaternion;
    [HideInInspector]public Quaternion mFlipOrgQuaternion;
    /// <summary>
    /// The manager reads this instead of mCanRotate so subclasses can add conditions.
    /// </summary>
    public virtual bool _CanRotate { get { return mCanRotate;} }
    protected VRView.ENUM_SHOWMESH_MODE _CurrentVRMode
    {
        get
        {
            return MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetShowMeshMode();
        }
    }

    void Awake(){
    }


	public virtual void OnCameraPixelRectChange()
    {
        if (!Camera.main) {
            return;
        }
        // If the mesh is wider than the camera, zoom grows so its full width fits: a 2.0 mesh on a
        // 16:9 camera (1.778) gives 50*2/1.778 = 56.25, otherwise 50. That value becomes the max
        // zoom and the manager's target.
        if (mAspectRatio > 0){
            float cameraaspectratio = MonoSingleton<MeshTransformManager>.Instance.CameraPixelRect.width / MonoSingleton<MeshTransformManager>.Instance.CameraPixelRect.height;
            if (mAspectRatio > cameraaspectratio) {
                Camera.main.orthographicSize = 50 * mAspectRatio / cameraaspectratio;
                Camera.main.fieldOfView = 50 * mAspectRatio / cameraaspectratio;
                MonoSingleton<MeshTransformManager>.Instance.DoubleClickScaleSize = Camera.main.orthographicSize;
            }
            else{
                Camera.main.orthographicSize = 50;
                Camera.main.fieldOfView = 50;
                MonoSingleton<MeshTransformManager>.Instance.DoubleClickScaleSize = Camera.main.orthographicSize;
            }
            mMaxScaleSize = Camera.main.orthographicSize;
        }
        else if (!mIsOrthographic) {
            if (Camera.main)
                Camera.main.fieldOfView = mMinScaleSize;
            MonoSingleton<MeshTransformManager>.Instance.DoubleClickScaleSize = mMinScaleSize;
        }
    }
    public virtual void OnClose()
    {
    }

    public virtual void SetMaterial(Material material)
    {
        gameObject.GetComponent<Renderer>().material = material;
    }

    public virtual void Init(){
        if (Application.isMobilePlatform){
            mSpeed *= 0.6f;
        }
        // Captures the upright rotation, turns 180 degrees about forward or right to capture the
        // flipped one, then turns back so the mesh ends upright.
        mOrgQuaternion = transform.localRotation;
        transform.Rotate(mIsFlipByForwardAxis ? Vector3.forward : Vector3.right, 180, Space.Self);
        mFlipOrgQuaternion = transform.localRotation;
        transform.Rotate(mIsFlipByForwardAxis ? Vector3.forward : Vector3.right, 180, Space.Self);
    }

    protected override ShaderType GetShaderType(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode)
    {
        return ShaderType.RGB;
    }

    protected override void SetMaterialParamGroup(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode, Texture[] texArr)
    {
        // ARGB reads the shared render texture, YUV binds three planes from texArr[0..2], RGB
        // binds texArr[0]; the render texture is then set to Repeat in every mode.
        if (texMode == PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EPM_ARGB)
        {
            SetMaterialParam(MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetRenderTexture(), "_MainTex");
        }
        else if (texMode == PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EPM_YUV)
        {
            SetMaterialParam(texArr[0], "_MainTex");
            SetMaterialParam(texArr[1], "_MainTexU");
            SetMaterialParam(texArr[2], "_MainTexV");
        }
        else if (texMode == PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB)
        {
            SetMaterialParam(texArr[0], "_MainTex");
        }
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetRenderTexture().wrapMode = TextureWrapMode.Repeat;
    }

    /// <summary>
    /// Rebuilds rotation from the stored base each call instead of adding to the current one, so
    /// the angles are absolute and the pitch clamp holds. Yaw is about the mesh's own up axis and
    /// pitch about world right; with camera direction down, yaw is reversed and the flipped base
    /// used. The caller keeps the returned angles.
    /// </summary>
    public virtual Vector2 Rotate(Vector2 angle, Vector2 delta)
    {
        bool dir = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCamDirDown();
        if (dir)
            angle.x -= delta.x;
        else
            angle.x += delta.x;
        angle.y = Mathf.Clamp(angle.y + delta.y, mMinY, mMaxY);
        transform.localRotation = (dir ? mFlipOrgQuaternion : mOrgQuaternion);

        transform.Rotate(Vector3.up, angle.x, Space.Self);

        transform.Rotate(Vector3.right, angle.y, Space.World);
        return angle;
    }

    public virtual void Drag(Vector3 delta)
    {
        transform.localPosition += delta;
        FixPosition();
    }

    /// <summary>
    /// Visible half-width is orthographic size times the pixel rect's ratio; mesh half-extent is 50
    /// times aspect, doubled in ONED and quadrupled in TWOD. Example: aspect 2, size 25, 1600x900
    /// rect gives 44.4 visible and 100 extent, so normal modes clamp x to 55.6; ONED and TWOD
    /// instead shift x by one full extent, wrapping.
    /// </summary>
    public virtual void FixPosition()
    {
        Vector3 re = transform.localPosition;

        float camerawidth = VRView.Instance.mNormalCamera.orthographicSize * MonoSingleton<MeshTransformManager>.Instance.CameraPixelRect.width / MonoSingleton<MeshTransformManager>.Instance.CameraPixelRect.height;
        float velocity = 50 * mAspectRatio;
        if (_CurrentVRMode == VRView.ENUM_SHOWMESH_MODE.SMT_ONED)
            velocity *= 2;
        else if (_CurrentVRMode == VRView.ENUM_SHOWMESH_MODE.SMT_TWOD)
            velocity *= 4;
        float delta = velocity - camerawidth;
        if (delta > 0){
            if (_CurrentVRMode == VRView.ENUM_SHOWMESH_MODE.SMT_ONED || _CurrentVRMode == VRView.ENUM_SHOWMESH_MODE.SMT_TWOD){
                if (re.x > delta)
                    re.x -= velocity;
                if (re.x < -delta)
                    re.x += velocity;
            }
            else{
                if (re.x > delta)
                    re.x = delta;
                if (re.x < -delta)
                    re.x = -delta;
            }
        }
        else{
            re.x = 0;
        }

        // Vertical limit is 50 minus orthographic size: size 25 allows y within 25 either way, and
        // at size 50 or more y is centered.
        delta = 50 - VRView.Instance.mNormalCamera.orthographicSize;
        if (delta > 0){
            if (re.y > delta)
                re.y = delta;
            if (re.y < -delta)
                re.y = -delta;
        }
        else{
            re.y = 0;
        }

        transform.localPosition = re;
    }


    public virtual void OnSetCamDevDir( bool isUpsizeDown ){
        transform.localRotation = (isUpsizeDown ? mFlipOrgQuaternion : mOrgQuaternion);
	}


    protected void OnOrientationChange(DeviceOrientation orientation)
    {
        // Any non-landscape orientation, face up or unknown included, takes the portrait value.
        switch (orientation) {
            case DeviceOrientation.LandscapeLeft:
            case DeviceOrientation.LandscapeRight:
                mMinScaleSize = mLandscapeMinScaleSize;
                break;
            default:
                mMinScaleSize = mPortraitMinScaleSize;
                break;
        }
    }

    /// <summary>
    /// Stores the current mode in VRView.SavedMeshMode and applies this mesh's camera distance.
    /// </summary>
    public virtual void OnShowMeshModeChange(){
        VRView.SavedMeshMode = _CurrentVRMode;
        VRView.Instance.SetNormalCameraDistance(mCameraDistance);
    }
}
