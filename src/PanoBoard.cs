/*
 * Drives a panorama board's mesh and material for one camera channel. ReSetUV rebuilds the mesh
 * through the required MeshUVHelper, and the overrides choose texture scale, offset, bound
 * textures and shader from the texture mode. In single-device mode several camera images share one
 * texture side by side, so _TextureIndex and _SumTexture select a horizontal slice; in two-device
 * mode each board gets a whole texture. SetMaterialParamGroup sets _IsTwoDevice, which the scale
 * and offset overrides then read.
 */
using UnityEngine;

[RequireComponent(typeof(MeshUVHelper))]
public class PanoBoard : MeshItemBase
{
    //===========================one chanel 
    private MeshUVHelper _MeshUVHelper { get { return GetComponent<MeshUVHelper>(); } }

    public bool ReSetUV(string text)
    {
        var mesh_filter = GetComponent<MeshFilter>();
        // The channel index doubles as the camera index for the native mesh builder.
        return _MeshUVHelper.SetMeshUV(_TextureIndex, text, ref mesh_filter);
    }

    //======================two chanel
    public bool _IsTwoDevice = false;
    public int _TextureIndex = 0;
    public int _SumTexture = 2;
    public Rect _TexUV = new Rect(0, 0, 1, 1);

    protected override Vector2 GetTexScale()
    {
        if (_IsTwoDevice)
            return new Vector2(1, 1);

        // Example: _SumTexture 2 and _TexUV (0,0,1,1) give scale (0.5, 1), half the texture width
        // per channel.
        return new Vector2(_TexUV.width / _SumTexture, _TexUV.height);
    }

    protected override Vector2 GetTexOffset()
    {
        if (_IsTwoDevice)
            return Vector2.zero;

        // Example: _TextureIndex 1, _SumTexture 2 and _TexUV.x 0 give x = 1 * 0.5 + 0 / 2 = 0.5,
        // the right half.
        float offsetx = _TextureIndex * (1.0f / _SumTexture) + _TexUV.x / _SumTexture;
        return new Vector2(offsetx, _TexUV.y);
    }

    protected override void SetMaterialParamGroup(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode, Texture[] texArr)
    {
        switch (texMode)
        {
            case PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EPM_ALPHA420:
                {
                    break;
                }
            case PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EPM_YUV:
                {
                    // YUV mode reads three entries of texArr: the Y, U and V planes in that order.
                    SetMaterialParam(texArr[0], "_MainTex");
                    SetMaterialParam(texArr[1], "_MainTexU");
                    SetMaterialParam(texArr[2], "_MainTexV");

                    break;
                }
            case PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB:
                {
                    _IsTwoDevice = false;
                    SetMaterialParam(texArr[0], "_MainTex");

                    break;
                }
            case PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB_TWODEVICE:
                {
                    // Only indices 0 and 1 bind a texture; any other index leaves _MainTex as it
                    // was.
                    _IsTwoDevice = true;
                    if (_TextureIndex == 0)
                    {
                          SetMaterialParam(texArr[0], "_MainTex");
                    }
                    else if (_TextureIndex == 1)
                    {
                          SetMaterialParam(texArr[1], "_MainTex");
                    }
                    

                    break;
                }
        }
    }

    protected override ShaderType GetShaderType(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode)
    {
        // Modes without a case keep Color; with _IsResetMeshUV set, RGB and YUV use their Alpha
        // variants.
        var shaderType = ShaderType.Color;
        switch (texMode)
        {
            case PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EPM_ALPHA420:
                {
                    shaderType = ShaderType.Color;
                    break;
                }
            case PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB:
                {
                    if (!_MeshUVHelper._IsResetMeshUV)
                        shaderType = ShaderType.RGB;
                    else
                        shaderType = ShaderType.AlphaRGB;
                    break;
                }
            case PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EPM_YUV:
                {
                    if (!_MeshUVHelper._IsResetMeshUV)
                        shaderType = ShaderType.YUV;
                    else
                        shaderType = ShaderType.AlphaYUV;
                    break;
                }
            case PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB_TWODEVICE:
                {
                    if (!_MeshUVHelper._IsResetMeshUV)
                    {
                        shaderType = ShaderType.SurfaceToTexture;
                    }
                    else
                    {
                        shaderType = ShaderType.SurfaceToTexture;
                    }
                    break;
                }
        }

        return shaderType;
    }
}
