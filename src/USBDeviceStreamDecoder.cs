/*
 * Feeds USB camera frames into the panorama renderer as a device-stream decoder. Init selects
 * pre-render-texture show mode with no X flip. Each Process call then tries, until it succeeds, to
 * bind two webcam textures side by side in two-device mode. Deinit clears those bindings so a
 * later Process binds again. Two other routines handle frames differently: one copies each webcam
 * frame into owned Texture2D objects, and one binds a single device camera and pumps its frames.
 */
using DG.Tweening;
using HardwareInterface;
using HardwareInterface.USB;
using UnityEngine;
using UnityEngine.UI;

public class USBDeviceStreamDecoder : DecoderBase
{
    /// <summary>
    /// Reports this decoder as the stream-from-device state regardless of what it is currently
    /// showing.
    /// </summary>
    public override DecoderManager.ENUMDECODERSTATE _DecoderState
    {
        get
        {
            return DecoderManager.ENUMDECODERSTATE.EDS_STREAM_FROM_DEVICE;
        }
    }

    private Texture2D m_VideoTexture = null;
    private Texture2D m_VideoTexture2 = null;

    private USBService m_USBService = null;

    /// <summary>
    /// Returns the texture allocated by ProcessWebCamera_Old, so it stays null unless that routine
    /// has run.
    /// </summary>
    public Texture2D GetTexture()
    {
        return m_VideoTexture;
    }

    public override void Init()
    {
        // The "as" cast yields null when the remote device service is not a USBService.
        m_USBService = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService() as USBService;
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.PRERENDERTEXTURE);
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetXFlip(false);
    }

    public override void Deinit()
    {
        if (m_VideoTexture != null)
            Object.Destroy(m_VideoTexture);
        // Clearing the cached camera references lets the next Process call bind the cameras again.
        _Left = null;
        _Right = null;
        _OneDeviceCameraTexture = null;
    }

    public override void Process()
    {
        ProcessWebCamera();
    }

    WebCamTexture _Left = null;
    WebCamTexture _Right = null;
    private void ProcessWebCamera()
    {
        // Binding happens once; after either camera is cached, later calls return immediately.
        if (_Left != null || _Right != null)
            return;
        // Binding only happens when exactly two webcam textures exist, so with one or three it
        // waits and retries on the next Process call.
        if (MonoSingleton<USBWebCamera>.Instance._WebCamTexture.Length == 2)
        {
            _Left = MonoSingleton<USBWebCamera>.Instance._WebCamTexture[0];
            if (MonoSingleton<USBWebCamera>.Instance._WebCamTexture.Length > 1)
                _Right = MonoSingleton<USBWebCamera>.Instance._WebCamTexture[1];
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB_TWODEVICE,
                new Texture[] { _Left, _Right });
            // The two feeds sit side by side, so the pre-render width doubles the left camera's
            // width; two 1280x720 cameras give 2560x720.
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(_Left.width * 2, _Left.height);
        }
    }
    /// <summary>
    /// Copies each camera's pixels on the CPU into owned Texture2D objects instead of binding the
    /// webcam textures directly.
    /// </summary>
    private void ProcessWebCamera_Old()
    {
        if (MonoSingleton<USBWebCamera>.Instance._WebCamTexture.Length == 2)
        {
            //camera1
            WebCamTexture CurrentTexture1 = MonoSingleton<USBWebCamera>.Instance._WebCamTexture[0];
            // A new texture is allocated when none exists or the camera resolution changes; no
            // pixels are copied on that frame.
            if( m_VideoTexture == null || m_VideoTexture.width != CurrentTexture1.width || m_VideoTexture.height != CurrentTexture1.height)//change resolution
            {
                if (CurrentTexture1)
                {
                    // Allocation waits until at least one side exceeds 64 pixels. A camera
                    // reporting 64x64 or smaller is left unallocated and retried on later calls.
                    if (CurrentTexture1.width > 64 || CurrentTexture1.height > 64)
                    {
                        m_VideoTexture = new Texture2D(CurrentTexture1.width, CurrentTexture1.height, TextureFormat.RGBA32, false);
                        m_VideoTexture.filterMode = FilterMode.Bilinear;
                        m_VideoTexture.wrapMode = TextureWrapMode.Clamp;

                        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB_TWODEVICE,
                            new Texture[] { m_VideoTexture, m_VideoTexture2 });
                        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(CurrentTexture1.width*2, CurrentTexture1.height);
                    }
                }
            }
            else if (CurrentTexture1)
            {
                // On frames with an unchanged resolution, the webcam frame is copied through
                // GetPixels and uploaded with Apply.
                m_VideoTexture.SetPixels(CurrentTexture1.GetPixels());
                m_VideoTexture.Apply();
            }
            
            //camera2
            WebCamTexture CurrentTexture2 = MonoSingleton<USBWebCamera>.Instance._WebCamTexture[1];
            if (m_VideoTexture2 == null || m_VideoTexture2.width != CurrentTexture2.width || m_VideoTexture2.height != CurrentTexture2.height)//change resolution
            {
                if (CurrentTexture2)
                {
                    if (CurrentTexture2.width > 64 || CurrentTexture2.height > 64)
                    {
                        m_VideoTexture2 = new Texture2D(CurrentTexture2.width, CurrentTexture2.height, TextureFormat.RGBA32, false);
                        m_VideoTexture2.filterMode = FilterMode.Bilinear;
                        m_VideoTexture2.wrapMode = TextureWrapMode.Clamp;

                        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB_TWODEVICE,
                            new Texture[] { m_VideoTexture, m_VideoTexture2 });
                        // The size is taken from camera 1 even when camera 2 triggered the
                        // reallocation.
                        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(CurrentTexture1.width * 2, CurrentTexture1.height);
                    }
                }
            }
            else if (CurrentTexture2)
            {
                m_VideoTexture2.SetPixels(CurrentTexture2.GetPixels());
                m_VideoTexture2.Apply();
            }
        }
    }

    Texture _OneDeviceCameraTexture = null;
    private void ProcessOneDeviceCamera()
    {
        // Binds the single device camera once its texture becomes available, at that texture's own
        // size. On every later call it only asks the device camera to update its frame.
        if (_OneDeviceCameraTexture == null)
        {
            _OneDeviceCameraTexture = MonoSingleton<USBOneDeviceCamera>.Instance.GetTexture();
            if (_OneDeviceCameraTexture != null)
            {
                MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB,
                     new Texture[] { _OneDeviceCameraTexture });
                MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(_OneDeviceCameraTexture.width, _OneDeviceCameraTexture.height);
            }
        }
        else
        {
            MonoSingleton<USBOneDeviceCamera>.Instance.UpdateFrame();
        }       
    }
}
