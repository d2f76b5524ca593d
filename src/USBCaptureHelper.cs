/*
 * Records and captures the rendered panorama view, and writes panorama metadata into the photos it
 * saves. Recording starts through StartRecord, StartRecordShare or StartRtsp, which pick a source
 * texture, target path, frame rate and bitrate. Each of these funnels into StartRecordEntity,
 * which sets the recording flag. A timer created in Start calls OnSpatialMetaToVideo for each
 * slice, and StopRecord triggers it once more; the slice coroutine advances _CurrentSection, which
 * GetSectionName turns into file names. Status codes from the Java encoder are queued by
 * EncodeListener and turned into RtmpStateMessage broadcasts in Update. Capture reads the render
 * texture into a JPEG and inserts a GPano XMP block through WritePanorInfoToPhoto before saving a
 * thumbnail.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

public class USBCaptureHelper : MonoSingleton<USBCaptureHelper>
{


    private AndroidJavaObject mCameraPanoObject = null;

    private AndroidJavaObject mCurrentActivity = null;

    private int mRestoreSyncCount = 0;

    private int mRestoreFps = 0;

    /// <summary>
    /// 缓存的Texture
    /// </summary>
    private Texture2D mTexture;

    /// <summary>
    /// 录制标记
    /// </summary>
    private bool mRecording;

    /// <summary>
    /// 录制输入的RT
    /// </summary>
    private RenderTexture _RenderTexture;

    /// <summary>
    /// 录制场景拷贝相机
    /// </summary>
    private Camera _Camera;

    /// <summary>
    /// ！！！！！！！
    /// 录制接口是为了分享设计
    /// 以下字段 留作以后扩展功能
    /// ！！！！！！！
    /// </summary>
    /// 
    public bool isUpdateFileView = false;
    private CrudeElapsedTimer _PressTimer;

    /// <summary>
    /// 视频文件切片碎片当前碎片标识
    /// </summary>
    private int _CurrentSection;

    /// <summary>
    /// 定时切片计时器
    /// </summary>
    public Timer _sliceTimer;

    private static PIConfirmMessageView.OK _emptyOk;

    /// <summary>
    /// 当前录制的视频的文件名
    /// </summary>
    private string _CurrentFilename = string.Empty;

    /// <summary>
    /// Shared by EncodeListener, which fills it, and Update, which empties it; it is static so the
    /// proxy can reach it without an instance.
    /// </summary>
    private static Queue<int> SendCmdQueue = new Queue<int>();

    /// <summary>
    /// Implements the Java interface com.pi.encode.EncodeListener through AndroidJavaProxy, so Java
    /// code can call onRtmpStatus on this object.
    /// </summary>
    private class EncodeListener : AndroidJavaProxy
    {
        public EncodeListener() : base("com.pi.encode.EncodeListener") { }

        /// <summary>
        /// Called from the Java side, so it only logs and queues the code; the Unity message is
        /// sent later from Update.
        /// </summary>
        public void onRtmpStatus(int errorCode)
        {
            ATrace.Log("onRtmpStatus:" + errorCode);
            SendCmdQueue.Enqueue(errorCode);
        }
    }
    void Start()
    {
        /// <summary>
        /// 初始化切片器 则切片操作何时进入计时队列
        /// 大约每十分钟一个切片文件碎片(15/s * 60 * 10)
        /// (903为实测，实际时间为的15/s*60*10 = 900)
        /// </summary>
        _sliceTimer = new Timer(903f);

        /// <summary>
        /// 定时切片文件时间触发回调
        /// </summary>
        _sliceTimer.tickEvent += OnSpatialMetaToVideo;

        /// <summary>
        /// 接收文件切片删除回调
        /// </summary>
        CoreFramework.Message.AddListener<C2C_Delelte_VideoFile>(DeleteVideoFile);

    }
    /// <summary>
    /// Unsubscribes what Start subscribed; it expects Start to have created _sliceTimer, otherwise
    /// the tickEvent removal hits a null reference.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        CoreFramework.Message.RemoveListener<C2C_Delelte_VideoFile>(DeleteVideoFile);
        _sliceTimer.tickEvent -= OnSpatialMetaToVideo;
    }
    void Update()
    {
        // Only one queued status is sent per frame, so a burst of three codes from Java reaches
        // listeners over three frames, in arrival order. The int is cast straight to the enum, so
        // a code with no named member is still sent unchanged.
        if (SendCmdQueue.Count > 0)
        {
            var state = SendCmdQueue.Dequeue();
            CoreFramework.Message.Send(
                new RtmpStateMessage
                {
                    _State = (RtmpStateMessage.EnumRecordExceptionType)state
                });
        }
    }

    /// <summary>
    /// 删除切片文件监听方法
    /// 为确保在分享的时候文件已经完全写入
    /// 在分享出去，服务器上传成功的时候会通知客户端STOPRECORD删除切片文件
    /// </summary>
    /// <param name="msg"></param>
    public void DeleteVideoFile(C2C_Delelte_VideoFile msg)
    {
        // Deletes the file the message names; the section count is advanced by the slice
        // processing (InvokeDllToSpatialMedia) alone.
        if (File.Exists(msg.FilePath))
        {
            Debug.LogFormat("exist Delete VideoFile Path = {0}", msg.FilePath);
            File.Delete(msg.FilePath);
        }
        else
        {
            Debug.LogFormat("Inexistence Delete VideoFile Path = {0}", msg.FilePath);
        }
    }

    public int StartRecordShare()
    {
        // Width takes the smaller screen side and height the larger, giving a portrait target; a
        // 1920x1080 screen gives a 1080x1920 texture.
        int width = Mathf.Min(Screen.width, Screen.height);
        int height = Mathf.Max(Screen.width, Screen.height);
        _RenderTexture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
        // A RenderTexture's size can only be set while it is not created, so it is released before
        // width and height are assigned.
        _RenderTexture.Release();
        _RenderTexture.width = width;
        _RenderTexture.height = height;
        _RenderTexture.wrapMode = TextureWrapMode.Repeat;
        _RenderTexture.anisoLevel = 0;
        GameObject go = new GameObject();
        _Camera = go.AddComponent<Camera>();
        // Parented to the normal camera with a zero local pose, so the recording camera follows
        // the view camera's position and rotation.
        go.transform.parent = CoreFramework.UIViewSingleton<VRView>.Instance.mNormalCamera.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        _Camera.CopyFrom(CoreFramework.UIViewSingleton<VRView>.Instance.mNormalCamera);
        // Set after CopyFrom so the copied camera settings do not replace the recording target.
        _Camera.targetTexture = _RenderTexture;
        string Url = CoreFramework.UIViewSingleton<VRView>.Instance.AutoSharePath();
        // Any earlier file at the share path is removed before recording starts.
        if (File.Exists(Url))
        {
            File.Delete(Url);
        }
        return StartRecordEntity(_RenderTexture, Url, 30, 12656250);
    }

    /// <summary>
    /// Must follow StartRecordShare; it releases and destroys the texture and camera that method
    /// created, and both are null before the first share recording.
    /// </summary>
    public void StopRecordShare()
    {
        StopRecord();
        _RenderTexture.Release();
        Destroy(_RenderTexture);
        Destroy(_Camera.gameObject);
    }

    /// <summary>
    /// Records the panorama render texture to the caller's path with StartRecordEntity's default 30
    /// fps and 12656250 bitrate.
    /// </summary>
    public int StartRecord(string path)
    {
        Texture tex = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetRenderTexture();
        ATrace.Log("SDKUnity:StartRecord:" + path);
        return StartRecordEntity(tex, path);
    }

    /// <summary>
    /// Starts with an empty URL, 30 fps and 12656250 bitrate, and replaces each with the cached UI
    /// value only when that string is non-empty.
    /// </summary>
    public int StartRtsp()
    {
        Texture tex = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetRenderTexture();
        string url = string.Empty;
        int bitrate = 12656250;
        int fps = 30;

        UIStateCacheServiceBase usbUIStatu = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetUIStateCacheService();

        if (!string.IsNullOrEmpty(usbUIStatu._RTSPURL))
            url = usbUIStatu._RTSPURL;
        if (!string.IsNullOrEmpty(usbUIStatu._FPS))
            fps = System.Convert.ToInt32(usbUIStatu._FPS);
        if (!string.IsNullOrEmpty(usbUIStatu._Bitrate))
            bitrate = System.Convert.ToInt32(usbUIStatu._Bitrate);

        return StartRecordEntity(tex, url, fps, bitrate);
    }


    /// <summary>
    /// 获取录制文件切片的路径 以type为标准:视频|Temp
    /// </summary>
    /// <param name="section">section为0是对应完整的视频文件</param> 
    void GetSectionName(int section, ref string temp, ref string path)
    {
        string tempFile = string.Empty;
        string file = string.Empty;
        // Section 0 is the complete video. For a base name "name", section 0 gives "name.mp4" and
        // "name-temp.mp4", while section 2 gives "name-2.mp4" and "name-temp-2.mp4".
        if (section == 0)
        {
            file = _CurrentFilename + ".mp4";
            tempFile = _CurrentFilename + "-temp.mp4";
        }
        else
        {
            file = _CurrentFilename + "-" + section + ".mp4";
            tempFile = _CurrentFilename + "-temp-" + section + ".mp4";
        }
        // Both ref arguments are overwritten. The temp name resolves under the cache path and the
        // final name under the media path.
        temp = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetCachePath(tempFile);
        path = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetMediaPath(file);
    }

    /// <summary>
    /// 开始录制视频
    /// </summary>
    /// <returns></returns>
    public int StartRecord()
    {
        isUpdateFileView = true;

        Texture tex = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetRenderTexture();
        DateTime dt = DateTime.Now;
        // The name has second resolution, so two recordings started within the same second share
        // one base name and the same section file names.
        _CurrentFilename = dt.ToString("yyyy-MM-dd-HH-mm-ss");

        ///当前视频文件碎片计数
        _CurrentSection = 0;
        string temp = string.Empty;
        string path = string.Empty;
        // _CurrentSection was just reset to 0, so this yields the full-video names; the slice
        // handlers increment the counter from here.
        GetSectionName(_CurrentSection, ref temp, ref path);

        /// <summary>
        /// 录制相册视频的缩略图
        /// </summary>
        MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SaveThumb(_CurrentFilename + ".jpg", HardwareInterface.RawFile.FileType.TYPE_VIDEO);


        int bitrate = 12656250;
        int fps = 30;
        
        // The log shows the cache temp path, while the media path is what is handed to
        // StartRecordEntity.
        Debug.LogFormat("VideoPath:{0}",temp);
        return StartRecordEntity(tex, path, fps, bitrate);

    }
    /// <summary>
    /// Every Start* method ends here. It sets mRecording and returns 0, which callers receive as
    /// the start result.
    /// </summary>
    int StartRecordEntity(Texture tex, string path, int fps = 30, int bitrate = 12656250)
    {
        int ret = 0;
        mRecording = true; 
        return ret;
    }
    /// <summary>
    /// 停止录制视频
    /// </summary>
    /// <returns></returns>
    public void StopRecord()
    {
        Debug.LogError("!!!!!!!!!!!!!!!!!!stopRecord");
        mRecording = false;
        // OnTickEvent is called on the same timer whose tickEvent Start wired to
        // OnSpatialMetaToVideo, so stopping also hands the current section to slice processing.
        _sliceTimer.OnTickEvent();
    }

    /// <summary>
    /// 长按2秒获取图像
    /// </summary>
    void LongPress()
    {
        // While the left button or touch stays down, the first frame only creates the two-second
        // timer, and later frames advance it by the frame time. Releasing discards the timer, so
        // each press starts counting again.
        if (Input.GetMouseButton(0))
        {
            if (_PressTimer == null)
            {
                _PressTimer = new CrudeElapsedTimer(2);
            }
            else
            {
                _PressTimer.Advance(Time.deltaTime);
                if (_PressTimer.TimeOutCount > 1)
                {
                    // The timer is reset after a capture, so holding the press longer can trigger
                    // further captures.
                    CaptureRaw();
                    _PressTimer.Reset();
                }
            }
        }
        else
        {
            _PressTimer = null;
        }
    }


    /// <summary>
    /// 暂不使用，使用教程调试
    /// 捕获原始图像
    /// </summary>
    public void CaptureRaw()
    {
        DateTime dt = DateTime.Now;
        string temp = dt.ToString("yyyy-MM-dd-HH-mm-ss");

        List<Texture> tex = new List<Texture>();
        // Index order in the list sets the file suffix: left is _0, right _1, full _2 and solo _3.
        Texture l_Tl = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.mPanoBoardItemLeft._CurMaterial.mainTexture;
        Texture l_Tr = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.mPanoBoardItemRight._CurMaterial.mainTexture;

        Texture l_Tf = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.mPanoBoardItemFull._CurMaterial.mainTexture;
        Texture l_Ts = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.mPanoBoardItemSolo._CurMaterial.mainTexture;


        tex.Add(l_Tl);
        tex.Add(l_Tr);
        tex.Add(l_Tf);
        tex.Add(l_Ts);
        if (tex != null)
        {
            for (int i = 0; i < tex.Count; ++i)
            {
                Texture t = tex[i];
                // A null or destroyed texture fails this Unity object check and is skipped, so
                // fewer than four files can be written.
                if (t)
                {
                    string fileName = temp + "_" + i + ".jpg";
                    string path = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetMediaPath(fileName);
                    byte[] bytes = null;
                    // Each supported texture type is turned into JPEG bytes its own way. A
                    // Texture2D encodes directly, while webcam and render textures are first
                    // copied into a temporary RGBA32 Texture2D that is destroyed after encoding.
                    if (t as Texture2D)
                    {
                        Texture2D tex2D = t as Texture2D;
                        ATrace.Log("--------------------------CaptureRaw:" + tex2D.width + ":" + tex2D.height);
                        bytes = tex2D.EncodeToJPG(100);
                    }
                    if (t as WebCamTexture)
                    {
                        Texture2D wtex2D = new Texture2D(t.width, t.height, TextureFormat.RGBA32, false);
                        wtex2D.filterMode = FilterMode.Bilinear;
                        wtex2D.wrapMode = TextureWrapMode.Clamp;
                        // WebCamTexture pixels are read on the CPU with GetPixels and copied into
                        // the temporary texture.
                        wtex2D.SetPixels((t as WebCamTexture).GetPixels());
                        wtex2D.Apply();
                        bytes = wtex2D.EncodeToJPG(100);
                        Destroy(wtex2D);
                    }
                    if (t as RenderTexture)
                    {
                        Texture2D wtex2D = new Texture2D(t.width, t.height, TextureFormat.RGBA32, false);
                        wtex2D.filterMode = FilterMode.Bilinear;
                        wtex2D.wrapMode = TextureWrapMode.Clamp;
                        // ReadPixels reads from RenderTexture.active, so the source is made active
                        // for the read and then cleared.
                        RenderTexture.active = t as RenderTexture;
                        wtex2D.ReadPixels(new Rect(0, 0, t.width, t.height), 0, 0);
                        RenderTexture.active = null;
                        wtex2D.Apply();
                        bytes = wtex2D.EncodeToJPG(100);
                        Destroy(wtex2D);
                    }

                    File.WriteAllBytes(path, bytes);
                }
            }
        }
    }
    /// <summary>
    /// Writes the current panorama render texture as a quality-100 JPEG to the given path, with no
    /// panorama metadata and no thumbnail. Nothing happens when there is no render texture.
    /// </summary>
    public void Capture(string path)
    {
        RenderTexture rt = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetRenderTexture();
        if (rt)
        {
            Texture2D tex = new Texture2D(rt.width, rt.height, TextureFormat.RGBA32, false);
            RenderTexture.active = rt;
            tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            RenderTexture.active = null;
            tex.Apply();
            byte[] bytes = tex.EncodeToJPG(100);
            Destroy(tex);
            File.WriteAllBytes(path, bytes);
        }
    }

    /// <summary>
    /// Saves a timestamped JPEG of the panorama render texture with GPano metadata, then a
    /// thumbnail under the same file name.
    /// </summary>
    public void Capture()
    {
        isUpdateFileView = true;
        DateTime dt = DateTime.Now;
        string temp = dt.ToString("yyyy-MM-dd-HH-mm-ss");

        RenderTexture rt = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetRenderTexture();
        if (rt)
        {
            Texture2D tex = new Texture2D(rt.width, rt.height, TextureFormat.RGBA32, false);
            RenderTexture.active = rt;
            tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            RenderTexture.active = null;
            tex.Apply();
            byte[] bytes = tex.EncodeToJPG(100);
            string fileName = temp + ".jpg";
            string path = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetMediaPath(fileName);

            // The texture's own size is passed, so the metadata declares the whole image as the
            // full panorama.
            WritePanorInfoToPhoto(path, tex.width, tex.height, bytes);
            Destroy(tex);


            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SaveThumb(fileName, HardwareInterface.RawFile.FileType.TYPE_PHOTO);
        }
    }

    public void WritePanorInfoToPhoto(string filePath, int width, int height, byte[] bytes)
    {
        Debug.Log("InsertXMPInfoForJpeg width:" + width + " height:" + height);
        Debug.Log("filePath: " + filePath);
        try
        {
            // File.OpenWrite does not truncate, so an existing longer file would keep its old
            // trailing bytes; deleting it first gives a fresh file.
            if (File.Exists(filePath))
            {
                File.Delete(filePath); //删掉已经在相册存在的相同文件名的照片
            }
            using (FileStream fs = File.OpenWrite(filePath))
            {
                // Bytes 18 and 19 are read as the JFIF thumbnail width and height. The copied
                // prefix is 20 bytes plus their product, so with both at zero only the first 20
                // bytes, SOI plus the APP0 header, are written before the new segment.
                int thumbnailDataLen = bytes[18];
                int thumbnailDataHei = bytes[19];
                int FirstHeadLength = 20 + thumbnailDataLen * thumbnailDataHei;
                fs.Write(bytes, 0, FirstHeadLength);

                string xmlns = "http://ns.adobe.com/xap/1.0/\x00<?xpacket begin='";
                string id = "' id='W5M0MpCehiHzreSzNTczkc9d'?>\r\n" +
                "<x:xmpmeta xmlns:x='adobe:ns:meta/' x:xmptk='Image::ExifTool 10.20'>\r\n" +
                "<rdf:RDF xmlns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#'>\r\n\r\n" +
                "<rdf:Description rdf:about=''\r\n" +
                "xmlns:GPano='http://ns.google.com/photos/1.0/panorama/'>\r\n" +
                "<GPano:CroppedAreaImageHeightPixels>{0:D}</GPano:CroppedAreaImageHeightPixels>\r\n" +
                "<GPano:CroppedAreaImageWidthPixels>{1:D}</GPano:CroppedAreaImageWidthPixels>\r\n" +
                "<GPano:CroppedAreaLeftPixels>0</GPano:CroppedAreaLeftPixels>\r\n" +
                "<GPano:CroppedAreaTopPixels>0</GPano:CroppedAreaTopPixels>\r\n" +
                "<GPano:FullPanoHeightPixels>{2:D}</GPano:FullPanoHeightPixels>\r\n" +
                "<GPano:FullPanoWidthPixels>{3:D}</GPano:FullPanoWidthPixels>\r\n" +
                "<GPano:ProjectionType>equirectangular</GPano:ProjectionType>\r\n" +
                "<GPano:UsePanoramaViewer>True</GPano:UsePanoramaViewer>\r\n" +
                "</rdf:Description>\r\n" +
                "</rdf:RDF>\r\n" +
                "</x:xmpmeta>\r\n" +
                "<?xpacket end='w'?>";
                // Starts a JPEG APP1 segment whose two-byte length field is 0x0400, which is 1024
                // bytes including the length field itself.
                fs.WriteByte(0xFF);
                fs.WriteByte(0xE1);
                fs.WriteByte(0x04);
                fs.WriteByte(0x00);
                // The XMP namespace identifier ends in a NUL byte, as the XMP-in-JPEG layout
                // requires, followed by the xpacket header up to the begin attribute's value.
                var xmlnsBytes = Encoding.ASCII.GetBytes(xmlns);
                fs.Write(xmlnsBytes, 0, xmlnsBytes.Length);
                // These three bytes are the UTF-8 byte order mark, written as the xpacket begin
                // value between the two string parts.
                fs.WriteByte(0xEF);
                fs.WriteByte(0xBB);
                fs.WriteByte(0xBF);
                // The arguments fill cropped height, cropped width, full height and full width in
                // that order. The cropped area therefore equals the full panorama, with left and
                // top at 0.
                var metaDataBytes = Encoding.ASCII.GetBytes(string.Format(id, height, width, height, width));
                fs.Write(metaDataBytes, 0, metaDataBytes.Length);
                // Seeking to the end of the 1024-byte segment, plus its 2-byte marker, skips any
                // room the XMP text leaves unused. The rest of the original JPEG then follows
                // exactly where the declared segment length says it ends.
                fs.Seek(FirstHeadLength + 2 + 1024, SeekOrigin.Begin);
                fs.Write(bytes, FirstHeadLength, bytes.Length - FirstHeadLength);
                fs.Close();
            }
        }
        catch (Exception e)
        {
            // Any failure in deleting, opening or writing shows the localized save-failed dialog
            // and logs the exception; the caller is not told.
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(
                        Singleton<LocalizationConfig>.Instance.GetStringByName("tex_save_fail"),
                        () => { },
                        null);
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// 对时间到达间隔的视频切片进行全景处理
    /// </summary>
    /// <param name="paramarr"></param>
    private void OnSpatialMetaToVideo(params object[] paramarr)
    {
        Debug.Log("OnSpatialMetaToVideo");
        {
            string temp = string.Empty;
            string path = string.Empty;
            // The current section's final media path is checked, since GetSectionName gives both
            // paths but only that one is processed.
            GetSectionName(_CurrentSection, ref temp, ref path);
            if (File.Exists(path))
            {
                // Started on the TimerManager singleton, so the coroutine runs under that object
                // rather than this component.
                MonoSingleton<TimerManager>.Instance.StartCoroutine(InvokeDllToSpatialMedia(path));
            }
            else
            {
                // When the file is missing no coroutine runs and _CurrentSection stays the same,
                // so the next tick checks the same section again.
                Debug.LogErrorFormat("Inexist Video File =>\ntemp = {0}\n path{1}", temp, path);
                return;
            }
        }
    }

    /// <summary>
    /// 调用dll接口，用来完成视频文件的全景信息注入
    /// </summary>
    /// <param name="inputPath"></param>
    /// <param name="outputPath"></param>
    public void InvokeDllToSpatialMedia(string inputPath, string outputPath)
    {
        // The counter is advanced before the work is queued, so it moves on even when the input
        // file turns out to be missing.
        _CurrentSection++;
        Debug.LogFormat("CurrentSection:{0}", _CurrentSection);

        // This whole body, including the UI calls, runs on the main thread through Loom.
        Loom.QueueOnMainThread(() =>
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(
                Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_inserting_pano_info"),
                                   null,
                                   null);

            int ret = -1;
            if (!File.Exists(inputPath))
            {
                Debug.LogErrorFormat("nothing inputPath:{0}\noutputPath:{1}", inputPath, outputPath);
                return;
            }
            else
            {
                Debug.LogFormat("exist File!!!\ninputPath:{0}\noutputPath:{1}", inputPath, outputPath);
            }

            TimeSpan tickStart = MonoSingleton<TimerManager>.Instance.StartTimeFlag();
            // These unmanaged ANSI copies of the paths must be released with FreeHGlobal, which
            // the following lines do on every path past the existence check.
            IntPtr inputIntPtr = Marshal.StringToHGlobalAnsi(inputPath);
            IntPtr outputIntPtr = Marshal.StringToHGlobalAnsi(outputPath);
            TimeSpan ticts = MonoSingleton<TimerManager>.Instance.StartTimeFlag();
            Debug.LogFormat("inputIntPtr:{0}\noutputIntPtr:{1}", inputIntPtr, outputIntPtr);
            MonoSingleton<TimerManager>.Instance.LogElapsedTimeFlag(ticts, "C++PanoTimeOutInner");
            MonoSingleton<TimerManager>.Instance.LogElapsedTimeFlag(tickStart, "C++PanoTimeOutSide");

            Marshal.FreeHGlobal(inputIntPtr);
            Marshal.FreeHGlobal(outputIntPtr);

            // Both outcomes close the "inserting" dialog before showing the success or failure
            // toast.
            if (ret >= 0)
            {
                Debug.LogFormat("Pano success! =>ret={0} \ninputPath{1}\noutputPath{2}", ret, inputPath, outputPath);
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
                CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_insert_pano_info_sucess"));
            }
            else
            {
                Debug.LogFormat("Pano failure! =>ret={0} \ninputPath{1}\noutputPath{2}", ret, inputPath, outputPath);
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
                CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_insert_pano_info_fail"));
            }
            return;
        });
    }

    /// <summary>
    /// 调用dll接口，用来完成视频文件的全景信息注入
    /// </summary>
    /// <param name="inputVideoPath"></param>
    public IEnumerator InvokeDllToSpatialMedia(string inputVideoPath)
    {
        // Waits one frame before touching the counter, so the section advances the frame after
        // OnSpatialMetaToVideo started this coroutine.
        yield return null;
        Debug.LogFormat("Input Path:{0}", inputVideoPath);
        Debug.LogError("2222222222");
        _CurrentSection++;
        Debug.LogFormat("CurrentSection:{0}", _CurrentSection);

        TimeSpan startSpatialMediaInit = MonoSingleton<TimerManager>.Instance.StartTimeFlag();
        int ret = -1;
        MonoSingleton<TimerManager>.Instance.LogElapsedTimeFlag(startSpatialMediaInit, "So Time");

        if (ret == 0)
        {
            Debug.Log("Pano Success!!!");
        }
    }
    /// <summary>
    /// Returns a new list holding only local files of video type, in the order the device service
    /// lists them; it is empty when there are none.
    /// </summary>
    private List<HardwareInterface.RawFile> GetLocalAllVideos()
    {
        List<HardwareInterface.RawFile> AllFiles = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetLocalFiles();
        List<HardwareInterface.RawFile> AllVideo = new List<HardwareInterface.RawFile>();
        foreach (HardwareInterface.RawFile file in AllFiles)
        {
            if (file.getType() == HardwareInterface.RawFile.FileType.TYPE_VIDEO)
                AllVideo.Add(file);
        }
        return AllVideo;
    }


    /// <summary>
    /// Waits three seconds, then hands both paths to ProcessShareContent.InsertVideoSpatMetaInfo.
    /// As an iterator it only runs when started as a coroutine.
    /// </summary>
    IEnumerator WritePanoInfoToVideo(string sourceVideoFile, string exportVideoFile)
    {
        yield return new WaitForSeconds(3);
        MonoSingleton<ProcessShareContent>.Instance.InsertVideoSpatMetaInfo(sourceVideoFile, exportVideoFile);
    }

    }

/// <summary>
/// Carries the status code from the Java encoder listener to message subscribers, sent from
/// USBCaptureHelper.Update.
/// </summary>
public class RtmpStateMessage : CoreFramework.Message
{
    /// <summary>
    /// Values match the integers the Java side passes to onRtmpStatus. Zero and positive values are
    /// activation or push states, negative values are push or record errors, and 0xFFF1 marks a
    /// slice result.
    /// </summary>
    public enum EnumRecordExceptionType
    {

        BRADANEX_ACTIVATE_SUCCESS = 0,       // 销售商已认证

        BRADANEX_PUSH_STATE_CONNECTING = 1,       // 推流连接中状态
        BRADANEX_PUSH_STATE_CONNECTED = 2,       // 推流成功状态
        BRADANEX_PUSH_STATE_DISCONNECTED = 3,       // 断开连接
        BRADANEX_PUSH_STATE_PUSHING = 4,       // 推流中状态
        BRADANEX_PUSH_STATE_STOP = 5,

        BRADANEX_PUSH_STATE_CONNECT_FAILED = -1,       // 推流连接失败
        BRADANEX_PUSH_STATE_CONNECT_ABORT = -2,       // 推流连接异常，断开连接
        BRADANEX_PUSH_STATE_ERROR = -3,       // 推流断开
        BRADANEX_PUSH_STATE_URL_ERROR = -4,       // 推流url为空
        BRADANEX_PUSH_STATE_PINTOR_ERROR = -5,       // 全景尚未设置
        BRADANEX_PUSH_STATE_INIT_ERROR = -6,       // aacencoder or h264encoder or socket为空
        BRADANEX_RECORD_STATE_CREATE_MEDIAMUXER_ERROR = -7,       // 创建MediaMuxer失败
        BRADANEX_RECORD_STATE_CREATE_FILE_ERROR = -8,       // 创建视频文件失败
        BRADANEX_RECORD_STATE_MEDIAMUXER_WRITE_ERROR = -9,       // 视频录制异常
        BRADANEX_PUSH_STATE_RECORD_PREMESSION = -10,      // 无系统权限
        BRADANEX_REOCRD_START_SLICE_RESULT = 0XFFF1,   // start record slice result

    }

    public RtmpStateMessage.EnumRecordExceptionType _State;
}
