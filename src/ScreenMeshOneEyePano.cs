/*
 * Single-eye panorama made of a mesh and a clone that shares its material, so horizontal drag can
 * wrap around. FixPosition folds x back into one scale width and moves the clone to the exposed
 * side, and the camera direction decides which side that is. It uses clamped texture wrapping and
 * the non-culling shader, and closing turns the current show off.
 */
using UnityEngine;

public class ScreenMeshOneEyePano : ScreenMeshBase {
    public Transform _Clone;
    private bool _FlipY = false;

    public override void SetMaterial(Material material)
    {
        base.SetMaterial(material);
        _Clone.gameObject.GetComponent<Renderer>().material = material;
    }

    protected override void SetMaterialParamGroup(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode, Texture[] texArr)
    {
        base.SetMaterialParamGroup(texMode, texArr);
        // After the base binding the clone takes the same shared material, so both halves show the
        // same textures.
        _Clone.gameObject.GetComponent<Renderer>().sharedMaterial = gameObject.GetComponent<Renderer>().sharedMaterial;
        Debug.Log("SetMaterialParamGroup");
        // Replaces the Repeat mode the base call set just before.
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetRenderTexture().wrapMode = TextureWrapMode.Clamp;
    }

    protected override ShaderType GetShaderType(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode)
    {
        return ShaderType.NotCullRGB;
    }

    public override void OnClose()
    {
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ShiftCurrentShow(false);
    }

    public override void Drag(Vector3 delta)
    {
        transform.localPosition += delta;
        FixPosition();
    }

    public override void OnSetCamDevDir( bool isUpsizeDown ){
        base.OnSetCamDevDir( isUpsizeDown );
        _FlipY = isUpsizeDown;
    }

    public override void FixPosition()
    {
        float scale=transform.localScale.x;
        Vector3 re = transform.localPosition;
        // Vertical movement is always cancelled for this mesh.
        re.y=0;
        float camerawidth = VRView.Instance.mNormalCamera.orthographicSize * MonoSingleton<MeshTransformManager>.Instance.CameraPixelRect.width / MonoSingleton<MeshTransformManager>.Instance.CameraPixelRect.height;
        float velocity = 50 * mAspectRatio;
        float delta = velocity - camerawidth;
        // With scale 2, an x of 5.3 past the limit becomes 1.3, and -5.3 becomes -1.3 with its
        // sign kept; the clone goes to local x -1, or +1 when flipped, on the opposite side.
        if (re.x > delta)
        {
            re.x = re.x%scale;
            _Clone.localPosition=new Vector3((_FlipY?1:-1),0,0);
        }
        else if (re.x < -delta)
        {
            re.x = -(-re.x % scale);
            _Clone.localPosition=new Vector3((_FlipY?-1:1),0,0);
        }

        transform.localPosition = re;
    }
}
