/*
 * Screen mesh that differs from the base only in choosing the non-culling RGB shader.
 */
using UnityEngine;

public class ScreenMeshCylinderout : ScreenMeshBase {
    protected override ShaderType GetShaderType(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode)
    {
        return ShaderType.NotCullRGB;
    }
}
