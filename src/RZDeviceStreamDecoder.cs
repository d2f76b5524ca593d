/*
 * Shows the live device stream through PanoBoardRenderMaterialManager. Init looks up the remote
 * service as RZService, switches the board to raw display without X flip and calls CreateTexture.
 * Process then builds a 1920x960 RGBA32 texture on its first call and registers it as the RGB
 * texture and pre-render size. GetTexture returns null until Process has run.
 */
using System;
using UnityEngine;
using HardwareInterface.RZ;
using HardwareInterface;

public class RZDeviceStreamDecoder : DecoderBase
{
    private Texture2D m_VideoTexture = null;
    private Texture2D m_VideoTexture2 = null;
    private Texture2D m_VideoTexture3 = null;
    RZService m_RZService;

    public RZDeviceStreamDecoder()
        : base()
	{
	}

    public override DecoderManager.ENUMDECODERSTATE _DecoderState
    {
        get { return DecoderManager.ENUMDECODERSTATE.EDS_STREAM_FROM_DEVICE; }
    }

    public Texture2D GetTexture()
    {
        return m_VideoTexture;
    }

    public override void Init()
    {
        m_RZService = HardwareInterfaceManager.Instance.GetRemoteDeviceService() as RZService;
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.RAW);
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetXFlip(false);

        CreateTexture();

    }

    public override void Deinit()
    {
        if (m_VideoTexture != null)
        {
        }
    }

    public override void Process()
    {
        // The texture is created lazily here, not in CreateTexture; later calls leave the existing
        // texture in place.
        if (m_VideoTexture == null)
        {
            m_VideoTexture = new Texture2D(1920, 960, TextureFormat.RGBA32, false);
            m_VideoTexture.filterMode = FilterMode.Bilinear;
            m_VideoTexture.wrapMode = TextureWrapMode.Repeat;


            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB, new Texture[] { m_VideoTexture });
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(m_VideoTexture.width, m_VideoTexture.height);
        }
    }

    #region 核心获取图片函数

    public void CreateTexture(int width = 1920, int height = 960)
    {
        // A texture left over from an earlier run is destroyed before the preview starts again.
        if (m_VideoTexture != null)
        {
            Debug.LogError("Texture is already create! Destroy");
            UnityEngine.Object.Destroy(m_VideoTexture);
        }

        ATrace.Log("SDK:OnStartPreview");
    }
    #endregion
}
