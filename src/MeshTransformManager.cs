/*
 * Turns pointer, touch and scroll input into rotation, drag and zoom of whichever screen mesh
 * VRView reports as active, and does nothing until the service-init message arrives. Each Update
 * first refreshes the camera pixel rect. It then runs a one-finger or mouse path, with a
 * double-click zoom toggle and drag speed that coasts and decays. Last comes a zoom path, by pinch
 * or scroll wheel, which ends by clamping the camera to the mesh's scale range. Rotation angles
 * and speeds live here and go into the mesh's Rotate, which returns the new angles. CameraFOV
 * hides whether zoom means orthographic size or field of view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using HardwareInterface;
using CoreFramework;

public class MeshTransformManager : MonoSingleton<MeshTransformManager>
{
    /// <summary>
    /// Set only by OnServiceInitComplete; Update returns at once until then.
    /// </summary>
    private bool _bWorking;
    /// <summary>
    /// Pointer position from the previous frame or press, used both for drag deltas and for the
    /// 30-pixel double-click distance test.
    /// </summary>
    private Vector3 mLastMousePos=Vector3.zero;
    /// <summary>
    /// Last seen pixel rect of the normal camera; a change calls the mesh's
    /// OnCameraPixelRectChange, and meshes read it to get the camera's width-to-height ratio.
    /// </summary>
    private Rect mCameraPixelRect;
    private Vector3 mDeltaPos;
    /// <summary>
    /// Time of the first press of a possible double click; reset to 0 after a double click so a
    /// third quick press starts a new pair instead of firing again.
    /// </summary>
    private float mLastMouseTime;
    /// <summary>
    /// Finger distance in pixels from the previous frame of a two-finger pinch.
    /// </summary>
    private float mLastScale;
    private float mDeltaScale; 
    /// <summary>
    /// Per-frame rotation or drag step; it keeps its value across frames with no input, so motion
    /// coasts after release until the decay zeroes it.
    /// </summary>
    private float mXSpeed;
    private float mYSpeed;
    /// <summary>
    /// Accumulated yaw and pitch handed to ActiveScreenMesh.Rotate, which rebuilds the mesh
    /// rotation from them and returns the clamped result.
    /// </summary>
    private float mXRotate;
    private float mYRotate;

    /// <summary>
    /// Target zoom that the end of Update clamps and writes to the camera each frame while scaling
    /// is on; double click, pinch, scroll and the meshes' pixel-rect handling all write it.
    /// </summary>
    public float mDoubleClickScaleSize;
    public float DoubleClickScaleSize
    {
        set { mDoubleClickScaleSize = value; }
    }

    public Rect CameraPixelRect { get { return mCameraPixelRect; } }

    public Vector2 MeshRotate
    {
        get { return new Vector2(mXRotate, mYRotate); }
        set { mXRotate = value.x; mYRotate = value.y; }
    }

    public Vector2 MeshSpeed
    {
        get { return new Vector2(mXSpeed, mYSpeed); }
        set { mXSpeed = value.x; mYSpeed = value.y; }
    }
	protected void Awake(){
		Message.AddListener<N2C_SERVICE_INIT_COMPLETE>(OnServiceInitComplete);
	}

	void OnDestroy () {
		Message.RemoveListener<N2C_SERVICE_INIT_COMPLETE>(OnServiceInitComplete);
        mXSpeed = 0; mYSpeed = 0;
    }

    private VRView _vrView
    {
        get { return VRView.Instance; }
    }

    private VRView.ENUM_SHOWMESH_MODE _CurrentVRMode
    {
        get
        {
            return MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetShowMeshMode(); ;
        }
        set
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetShowMeshMode(value);
        }
    }

    private ScreenMeshBase ActiveScreenMesh
    {
        get { return _vrView.GetActiveScreenMesh(); }
    }

    /// <summary>
    /// Zoom in a portrait-based unit: the setter scales by short side over long side in landscape
    /// and the getter undoes it. Example at 1920x1080 landscape: setting 60 stores 60/1920*1080 =
    /// 33.75, and reading gives 33.75/1080*1920 = 60 again.
    /// </summary>
    private float CameraFOV
    {
        get
        {
            float val;
            if (ActiveScreenMesh.mIsOrthographic)
            {
                val = Camera.main.orthographicSize;
            }
            else
            {
                val = Camera.main.fieldOfView;
            }
            if (Screen.orientation == ScreenOrientation.LandscapeLeft ||
                            Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                // Undo the setter's landscape scaling so read-back matches the value set.
                val = val / Mathf.Min(Screen.width, Screen.height) * Mathf.Max(Screen.width, Screen.height);
            }
            return val;
        }
        set
        {
            float val = 0;
            if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeLeft ||
                            Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                val = value / Mathf.Max(Screen.width, Screen.height) * Mathf.Min(Screen.width, Screen.height);
            }
            else if (Screen.orientation == ScreenOrientation.Portrait ||
                            Screen.orientation == ScreenOrientation.PortraitUpsideDown)
            {
                val = value;
            }

            if (ActiveScreenMesh.mIsOrthographic)
            {
                Camera.main.orthographicSize = val;
            }
            else
            {
                Camera.main.fieldOfView = val;
            }
        }
    }

    void Update()
    {
        if (!_bWorking)
        {
            return;
        }

        if (ActiveScreenMesh == null)
        {
            return;
        }
        if (mCameraPixelRect != _vrView.mNormalCamera.pixelRect)
        {
            mCameraPixelRect = _vrView.mNormalCamera.pixelRect; 
            ActiveScreenMesh.OnCameraPixelRectChange();
        }

        ScreenMeshBase smb = ActiveScreenMesh;
        if (smb)
        {
            if (smb._CanRotate || smb.mCanDrag)
            {
                // On mobile this path runs only with zero or one touch, so a two-finger pinch does
                // not also rotate or drag the mesh.
                if ((Application.isMobilePlatform && Input.touchCount <= 1) || (!Application.isMobilePlatform))
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        // A second press within 0.3 s of the first, not over UI, is a double-click
                        // candidate; any other press just records its time as a new first press.
                        if ((Time.time - mLastMouseTime) < 0.3f && !IsOverUI)
                        {
                            mLastMouseTime = 0f;
                            // Presses more than 30 pixels apart are not a double click, however
                            // quick.
                            if ((Input.mousePosition - mLastMousePos).sqrMagnitude < 30f * 30f)
                            {
                                // Toggles the zoom: unless the camera is already within 0.5 of the
                                // smaller bound, the target becomes the smaller bound, else the
                                // larger. With bounds 30 and 80 and zoom 55 the target is 30; a
                                // second double click at 30 gives 80.
                                if (Mathf.Abs(CameraFOV - Mathf.Min(ActiveScreenMesh.mMinScaleSize, ActiveScreenMesh.mMaxScaleSize)) > 0.5f)
                                {
                                    mDoubleClickScaleSize = Mathf.Min(ActiveScreenMesh.mMinScaleSize, ActiveScreenMesh.mMaxScaleSize);
                                }
                                else
                                {
                                    mDoubleClickScaleSize = Mathf.Max(ActiveScreenMesh.mMinScaleSize, ActiveScreenMesh.mMaxScaleSize);
                                }
                            }
                        }
                        else
                        {
                            mLastMouseTime = Time.time;
                        }
                        mLastMousePos = Input.mousePosition;

                        // Any fresh press stops coasting motion.
                        mXSpeed = 0;
                        mYSpeed = 0;
                    }
                    else if (Input.GetMouseButton(0) && !IsOverUI)
                    {
                        mDeltaPos = Input.mousePosition - mLastMousePos;
                        mLastMousePos = Input.mousePosition;
                        if (mDeltaPos != Vector3.zero)
                        {
                            // Pixel delta times mesh speed; y is negated for rotation, and Drag
                            // negates it back so a dragged mesh follows the pointer vertically.
                            mXSpeed = mDeltaPos.x * ActiveScreenMesh.mSpeed;
                            mYSpeed = -mDeltaPos.y * ActiveScreenMesh.mSpeed;
                        }
                    }
                    if (mXSpeed != 0 || mYSpeed != 0)
                    {
                        // Rotation wins over drag when a mesh allows both.
                        if (ActiveScreenMesh._CanRotate)
                        {
                            MeshRotate = ActiveScreenMesh.Rotate(new Vector2(mXRotate, mYRotate), new Vector2(mXSpeed, mYSpeed));
                        }
                        else if (ActiveScreenMesh.mCanDrag)
                        {
                            ActiveScreenMesh.Drag(new Vector3(mXSpeed, -mYSpeed, 0));
                        }
                        // Speed falls 10% per frame; a speed of 1 drops under 0.001 after 66
                        // frames and is then zeroed, ending the coast.
                        mXSpeed *= 0.9f;
                        mYSpeed *= 0.9f;

                        if (Mathf.Abs(mXSpeed) < 0.001f)
                            mXSpeed = 0f;

                        if (Mathf.Abs(mYSpeed) < 0.001f)
                            mYSpeed = 0f;
                    }
                }
            }
        }
        if (ActiveScreenMesh && ActiveScreenMesh.mCanScale && Camera.main)
        {
            if (Application.isMobilePlatform)
            {
                if (Input.touchCount == 2)
                {
                    // On the frame the second finger lands only the baseline distance is taken, so
                    // the first delta is not measured against a stale value.
                    if (Input.GetTouch(1).phase == TouchPhase.Began)
                    {
                        mLastScale = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
                    }
                    else
                    {
                        if (!IsOverUI)
                        {
                            float scale = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
                            mDeltaScale = scale - mLastScale;
                            mLastScale = scale;
                            if (mDeltaScale != 0)
                            {
                                // Spreading the fingers by 20 pixels lowers zoom by 10 (zooming
                                // in); the result is copied to the target so the clamp below keeps
                                // it.
                                CameraFOV -= mDeltaScale * 0.5f;
                                mDoubleClickScaleSize = CameraFOV;
                            }
                        }
                    }
                }
            }
            else
            {
                if (Input.GetAxis("Mouse ScrollWheel") != 0)
                {
                    // Each scroll unit moves zoom by 30; a positive scroll lowers the value.
                    CameraFOV -= Input.GetAxis("Mouse ScrollWheel") * 30;
                    mDoubleClickScaleSize = CameraFOV;
                }
            }
            if (ActiveScreenMesh.mCanScale)
            {
                ActiveScreenMesh.FixPosition();
            }
            // Runs every frame even without input, so the camera always sits at the clamped
            // target; a target of 95 with bounds 30 and 80 becomes 80.
            CameraFOV = ClipCameraFOV(mDoubleClickScaleSize);
        }		
    }

    /// <summary>
    /// Clamps into the range between the two bounds, accepting them in either order.
    /// </summary>
    private float ClipCameraFOV(float value)
    {
        float min = ActiveScreenMesh.mMinScaleSize;
        float max = ActiveScreenMesh.mMaxScaleSize;
        float minor = Mathf.Min(min, max);
        float major = Mathf.Max(min, max);
        if (value < minor)
            value = minor;
        if (value > major)
            value = major;
        return value;
    }

	/// <summary>
	/// True only in the Windows or macOS editor or player.
	/// </summary>
	public static bool IsPC
	{
		get { 
			return Application.platform == RuntimePlatform.WindowsEditor || 
				Application.platform == RuntimePlatform.WindowsPlayer ||
				Application.platform == RuntimePlatform.OSXEditor ||
				Application.platform == RuntimePlatform.OSXPlayer; } 
	}
	/// <summary>
	/// On desktop it tests the mouse pointer, elsewhere the first touch's finger; a selected UI
	/// object also counts as over UI, and on mobile with no touches the result is false.
	/// </summary>
	public static bool IsOverUI {
		get { 
			if (IsPC) { 
				return EventSystem.current.IsPointerOverGameObject ( ) || EventSystem.current.currentSelectedGameObject; 
			} else { 
				if (Input.touchCount > 0) {
					return EventSystem.current.IsPointerOverGameObject ( Input.GetTouch( 0 ).fingerId ) || EventSystem.current.currentSelectedGameObject; 
				} else { 
					return false; 
				} 
			} 
		} 
	}

	private void OnServiceInitComplete(N2C_SERVICE_INIT_COMPLETE msg){
		_bWorking = true;
	}

}
