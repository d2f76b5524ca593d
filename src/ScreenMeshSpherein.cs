/*
 * Inside-sphere panorama that either follows drag rotation or, with gravity on, is parented to the
 * Cardboard head so device motion turns it. _CanRotate turns off drag rotation while gravity is
 * on. Each mode change also loads bottom logo textures from PNG files under the data path onto two
 * named child objects. A camera direction change resets the manager's stored rotation to zero.
 */
using UnityEngine;
using HardwareInterface;
using System.IO;

public class ScreenMeshSpherein : ScreenMeshBase {
    public CardboardHead _Head;

    public GameObject imageLogoBottom;
    public GameObject textLogoBottom;

    private Transform _OldParent = null;

    public override bool _CanRotate { get{ return mCanRotate && !MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetUseGravity(); } }
    protected void Awake()
    {
        // Kept so leaving gravity mode can restore the original parent.
        _OldParent = transform.parent;
    }

    public override void OnSetCamDevDir( bool isDown ){
        base.OnSetCamDevDir( isDown );
        // Clears the accumulated angles so the next drag starts from the base orientation chosen
        // by base.OnSetCamDevDir.
        MonoSingleton<MeshTransformManager>.Instance.MeshRotate = new Vector2(0, 0);
        transform.Rotate( Vector3.right, 0, Space.World );
    }

	public override void OnShowMeshModeChange()
    {
        InitPreviewLogo(Application.dataPath + "/ArtRes/2D/PIUI/UI/Common/Round_Black.png", Application.dataPath + "/ArtRes/2D/PIUI/UI/Common/Pellaria_White.png", true);

        // Gravity mode cycles the VR camera object off and on and turns stereo VR off while
        // keeping Cardboard enabled; it then attaches the mesh under the head with zero local
        // rotation. The base mode-change step is skipped here.
        if (MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetUseGravity())
        {
            VRView.Instance.mVRCameraObj.SetActive(false);
            VRView.Instance.mVRCameraObj.SetActive(true);
            VRView.Instance.EnableVRCamera(false);
            Cardboard.SDK.VRModeEnabled = false;
            Cardboard.SDK.enabled = true;
            transform.localEulerAngles = new Vector3(0, 0, 0);
            VRView.Instance.SetNormalCameraDistance(mCameraDistance);
            transform.parent = _Head.transform;
            transform.localRotation = Quaternion.identity;
        }
        else
        {
            base.OnShowMeshModeChange();
            transform.parent = _OldParent;
            transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Returns early if either named child is missing. Each existing file is decoded by
    /// Texture2D.LoadImage, which resizes the 2x2 placeholder, and set on the renderer's material
    /// instance; only children whose file exists are shown. With isShowLogo false both are hidden.
    /// </summary>
    public void InitPreviewLogo(string imagePath, string textPath, bool isShowLogo = false)
    {
        Transform image = this.gameObject.transform.Find("imagelogo_bottom");
        Transform text = this.gameObject.transform.Find("textlogo_bottom");
        if (image == null || text == null)
            return;

        imageLogoBottom = image.gameObject;
        textLogoBottom = text.gameObject;
        if (imageLogoBottom==null && textLogoBottom == null)
            return;

        if (isShowLogo)
        {
             if (File.Exists(imagePath))
            {
                    Texture2D pt = new Texture2D(2, 2);
                    pt.LoadImage(File.ReadAllBytes(imagePath));
                    imageLogoBottom.GetComponent<Renderer>().material.mainTexture = pt;
                    imageLogoBottom.SetActive(isShowLogo);
               
            }
            if (File.Exists(textPath))
            {
                    Texture2D pk = new Texture2D(2, 2);
                    pk.LoadImage(File.ReadAllBytes(textPath));
                    textLogoBottom.GetComponent<Renderer>().material.mainTexture = pk;
                    textLogoBottom.SetActive(isShowLogo);
               
            }
        }
        else
        {
            imageLogoBottom.SetActive(false);
            textLogoBottom.SetActive(false);
        }
    }
}
