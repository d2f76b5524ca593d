/*
 * Holds the USB decoders. The stream decoder keeps a texture that it can save as a JPG and
 * destroys on Deinit. The photo decoder switches the board to RAW display, and the video decoder
 * does the same and also flips it on X, each before running its base initialization.
 */
using UnityEngine;
using HardwareInterface.USB;
using HardwareInterface;
using CoreFramework;
using System;
using System.IO;


public class USBDeviceStreamRawDecoder : DecoderBase
{
    public override DecoderManager.ENUMDECODERSTATE _DecoderState
    {
        get
        {
            return DecoderManager.ENUMDECODERSTATE.EDS_STREAM_FROM_DEVICE;
        }
    }

    Texture2D m_VideoTexture;

    int m_iAndroidMgrID;
    System.IntPtr m_NativeVideoTexture;
    public override void Init()
    {

    }

    public void RequestConnect()
    {
        // Passes an empty IOMsg to the search-device response, the same step that
        // USBService.OnUSBConnect takes.
        HardwareInterface.USB.RSP_SEARCH_DEVICE_CMD cmd= MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<HardwareInterface.USB.RSP_SEARCH_DEVICE_CMD>();
        cmd.ProcessRsp(new HardwareInterface.USB.IOMsg());
    }

    public override void Deinit()
    {
        if (m_VideoTexture != null)
            UnityEngine.Object.Destroy(m_VideoTexture);
    }

    public override void Process()
    {
       
    } 

    public Texture2D GetVideoTexture()
    {
        return m_VideoTexture;
    }
    public void SaveTexture()
    {
        if (m_VideoTexture)
        {
            byte[] bytes = m_VideoTexture.EncodeToJPG();
            // Writes to a fixed file name, so each save overwrites the previous one.
            string strScreenShotName = Application.persistentDataPath + "/ShotFishEye.jpg";
            File.WriteAllBytes(strScreenShotName, bytes);
            Debug.Log("Save To " + strScreenShotName);
        }
    }
}

public class USBPhotoDecoder : PhotoDecoder
{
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

public class USBVideoFileDecoder : AVProMediaPlayerCtrl
{
	

    public override void Init()
    {
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.RAW);
		MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetXFlip(true);
        base.Init();
    }

    public override void Deinit()
    {
        base.Deinit();
    }

   

	
}
