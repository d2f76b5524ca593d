/*
 * Photo decoder that switches PanoBoardRenderMaterialManager to raw display before the base Init
 * runs; teardown is left entirely to the base class.
 */
using UnityEngine;
using HardwareInterface.RZ;

public class RZPhotoDecoder : PhotoDecoder
{		
	#region public funciton
	public RZPhotoDecoder()
	{
	}

    public override void Init()
    {
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.RAW);
        base.Init();
    }

    public override void Deinit()
    {
        base.Deinit();
    }
	#endregion
}
