/*
 * Screen mesh that picks the non-culling RGB shader; its enable and disable handlers are empty.
 */
using UnityEngine;

public class ScreenMeshOneD : ScreenMeshBase {

    protected void OnEnable()
    {
    }
    protected void OnDisable()
    {
    }
    protected override ShaderType GetShaderType(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode)
    {
        return ShaderType.NotCullRGB;
    }
}
