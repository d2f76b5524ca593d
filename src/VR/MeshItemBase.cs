using System;
using UnityEngine;
using HardwareInterface;

/// <summary>
/// A textured mesh (pano board or screen mesh): picks the material for the texture mode and binds
/// the textures to it.
/// </summary>
public class MeshItemBase : MonoBehaviour
{
    public enum ShaderType
    {
        NotCullRGB,
        RGB,
        Color,
        AlphaRGB,
        YUV,
        AlphaYUV,
        SurfaceToTexture,
    }

    /// <summary>
    /// One material per ShaderType, indexed by its value. The active remote service's
    /// _OverrideMaterialTypes/_OverrideMaterials pairs take precedence.
    /// </summary>
    public Material[] _Materials;

    private Material mCurMaterial;

    /// <summary>
    /// This object's own copy of the chosen material; before any choice, the renderer's material.
    /// </summary>
    public Material _CurMaterial
    {
        get
        {
            if (mCurMaterial == null)
            {
                Renderer r = GetComponent<Renderer>();
                if (r != null)
                {
                    mCurMaterial = r.sharedMaterial;
                }
            }
            return mCurMaterial;
        }
    }

    public void Show(bool b)
    {
        gameObject.SetActive(b);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches to the material of GetShaderType(texMode), if one is set up, then binds texArr.
    /// Without a material for that type the current one is kept.
    /// </summary>
    public void SetMaterialByType(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode, Texture[] texArr)
    {
        Material mat = GetMaterial(GetShaderType(texMode));
        Renderer r = GetComponent<Renderer>();
        if (mat != null && r != null)
        {
            r.sharedMaterial = mat;
            // Reading material gives this renderer its own copy, so boards with different
            // offsets do not share one material.
            mCurMaterial = r.material;
        }
        SetMaterialParamGroup(texMode, texArr);
    }

    public void SetMaterialMatrix(Matrix4x4 matrix, string matrixname)
    {
        if (_CurMaterial != null)
        {
            _CurMaterial.SetMatrix(matrixname, matrix);
        }
    }

    /// <summary>
    /// Binds tex to the named property with this item's texture scale and offset.
    /// </summary>
    protected void SetMaterialParam(Texture tex, string name)
    {
        if (_CurMaterial == null)
        {
            return;
        }
        _CurMaterial.SetTexture(name, tex);
        _CurMaterial.SetTextureScale(name, GetTexScale());
        _CurMaterial.SetTextureOffset(name, GetTexOffset());
    }

    protected virtual void SetMaterialParamGroup(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode, Texture[] texArr)
    {
    }

    protected virtual ShaderType GetShaderType(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode)
    {
        return ShaderType.RGB;
    }

    protected virtual Vector2 GetTexScale()
    {
        return Vector2.one;
    }

    protected virtual Vector2 GetTexOffset()
    {
        return Vector2.zero;
    }

    private Material GetMaterial(ShaderType type)
    {
        RemoteServiceInterface service = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService();
        if (service != null && service._OverrideMaterialTypes != null && service._OverrideMaterials != null)
        {
            int i = Array.IndexOf(service._OverrideMaterialTypes, type);
            if (i >= 0 && i < service._OverrideMaterials.Length)
            {
                return service._OverrideMaterials[i];
            }
        }
        int k = (int)type;
        return (_Materials != null && k < _Materials.Length) ? _Materials[k] : null;
    }
}
