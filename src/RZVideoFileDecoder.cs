/*
 * Video-file player that sets PanoBoardRenderMaterialManager to raw display before the base Init;
 * Deinit passes straight through to AVProMediaPlayerCtrl.
 */
using UnityEngine;
using HardwareInterface.RZ;

public class RZVideoFileDecoder : AVProMediaPlayerCtrl
{		
    public RZVideoFileDecoder()
		:base()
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
}
