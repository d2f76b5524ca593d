/*
 * Adapts one networked camera to the app's generic remote-device service. Outgoing requests flow
 * CreateMsg → Send → sendIOCtrl → UNJni.UnitySendIOCtrl, and InitMapCmd2Raw translates the generic
 * ENUM_COMMAND_DEF commands into this device's IOTYPE codes. Incoming data arrives when Update
 * polls the native client, copies the buffers into an IOMsg and hands it to ProcessPackage. Init
 * and ReInit start the native net client, and Deinit and ReDeinit stop the video stream before
 * shutting it down. A timer and application focus both drive NotifyWifiChange, which searches for
 * a device or tears down the connection when the phone's SSID no longer matches the device's.
 */
using UnityEngine;
using System;
using System.Collections;
using CoreFramework;

namespace HardwareInterface.LORVEVEX
{
    /// <summary>
    /// portable service class.
    /// </summary>
    public class LORVEVEXService : RemoteDeviceServiceBase<LORVEVEX.IOTYPE, LORVEVEX.IOMsg>
    {
        public LORVEVEXService() : base()
        {
        }

        /// <summary>
        /// Constant manufacturer string reported to the base service.
        /// </summary>
        public override string _DeviceManifacture
        {
            get
            {
                return "LORVEVEX";
            }
        }

        /// <summary>
        /// Order matters: the sleep timeout is set and base.Init runs first. The share manager's
        /// platforms are set before its own Init. The native client starts last, before the Wi-Fi
        /// polling timer is scheduled.
        /// </summary>
        public override void Init()
        {
            //light, screen should always be on within the app
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            base.Init();

            // The allowed share platforms are handed over before the share manager's Init call
            // below, so that Init sees this list; the four booleans are passed through unchanged.
            MonoSingleton<PIShareManager>.Instance.SetAvailablePlatforms(new Platform[] { Platform.WEIXIN,
                                                                                        Platform.WEIXIN_CIRCLE,
                                                                                        Platform.QQ,
                                                                                        Platform.QZONE,
                                                                                        Platform.FACEBOOK,
                                                                                        Platform.YOUTUBE });
            MonoSingleton<PIShareManager>.Instance.Init(true, true, false, true);

            // Starts the native network client that Update polls through UnityGetMessage. Deinit
            // and ReDeinit undo this with UnityDeInitNetClient.
            UNJni.UnityInitNetClient();

            //monitor wifi change
            InvokeRepeating("NotifyWifiChange", 5, 1);
        }

        /// <summary>
        /// The stream stop request goes out while the native client is still initialised, then the
        /// client is shut down, then the base service. OnDestroy also routes here.
        /// </summary>
        public override void Deinit()
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM);
            UNJni.UnityDeInitNetClient();
            base.Deinit();
        }

        /// <summary>
        /// Replays the cached capture and record settings to the device. For each of the two
        /// groups, it reads all cached values up front and then sends at most one command, chosen
        /// by the current mode. For example, with capture mode CMT_TIMER and a cached timer of 5,
        /// it sends REQ_TIME_TAKE_PHOTO with 5. Any mode not listed only logs and sends nothing.
        /// </summary>
        void CacheSettingBeforQuit()
        {
            //Capture
            UIStateCacheServiceBase.ENUM_CAPTURE_MODE captureMode = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode();
            int timeCapture = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeCapture();
            int timeCon = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeCon();
            int autoCapture = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetAutoCapture();

            // Each capture mode pairs with its own cached value: timer with GetTimeCapture, auto
            // with GetAutoCapture, and CMT_NOTION with GetTimeCon.
            switch (captureMode)
            {
                case UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_TIMER:
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, timeCapture);
                    break;
                case UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_AUTO:
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO, autoCapture);
                    break;
                case UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NOTION:
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, timeCon);
                    break;
                default:
                    Debug.Log("Normal Capture");
                    break;
            }

            //Record
            UIStateCacheServiceBase.ENUM_RECORD_MODE recordMode = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentRecordMode();
            int timerRecode = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeRecode();
            int loopRecord = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetLoopRecord();
            int lapseRecord = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetLaspeRecord();

            // Loop recording maps to the recorder-duration command and lapse recording to the
            // recorder-delay-time command, each carrying its cached value.
            switch (recordMode)
            {
                case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_TIMER:
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_VIDEO, timerRecode);
                    break;
                case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LOOP:
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION, loopRecord);
                    break;
                case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LAPSE:
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME, lapseRecord);
                    break;
                default:
                    Debug.Log("Normal Record");
                    break;
            }
        }

        /// <summary>
        /// Counterpart of ReDeinit: after the base re-initialises, the native client is started
        /// again so that Update can receive messages.
        /// </summary>
        public override void ReInit()
        {
            base.ReInit();
            UNJni.UnityInitNetClient();
        }

        /// <summary>
        /// Teardown order: base first, then stop the stream. The sid is read from the current
        /// device's config while it is still available, then that sid is disconnected, and only
        /// then is the native client shut down.
        /// </summary>
        public override void ReDeinit()
        {
            base.ReDeinit();
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM);
            // Requires a connected device whose REQ_GET_CONFIG value is a Hashtable with a boxed
            // int under "sid". A null device, a missing key or another boxed type throws here, and
            // the native disconnect never runs.
            Hashtable currentConnect = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG, 0);
            int sid = (int)currentConnect["sid"];
            UNJni.UnityDisConnectDevice(sid);
            UNJni.UnityDeInitNetClient();
        }

        /// <summary>
        /// The device decoder is started before the base class starts the stream, so the decoder
        /// already exists when stream data arrives.
        /// </summary>
        public override void StartVideoStream()
        {
            MonoSingleton<DecoderManager>.Instance.StartDeviceDecoder();
            base.StartVideoStream();
        }

        public override void OnUILoadComplete()
        {
			base.OnUILoadComplete ();

            //IMPORTANT: should set before the ShowMeshManager takes effect
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.PRERENDERTEXTURE);

            // Limits the view-mode picker to these seven mesh modes. The mode sent at the end of
            // this method is one of them.
            UIViewSingleton<ViewModeView>.Instance.SetAvaliableViewMode(new VRView.ENUM_SHOWMESH_MODE[]
                { 
                    VRView.ENUM_SHOWMESH_MODE.SMT_ONED,
                    VRView.ENUM_SHOWMESH_MODE.SMT_TWOD,
                    VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN,
                    VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT,
                    VRView.ENUM_SHOWMESH_MODE.SMT_CYLINDER_OUT,
                    VRView.ENUM_SHOWMESH_MODE.SMT_NORMAL,
                    VRView.ENUM_SHOWMESH_MODE.SMT_VR
                }
            );

            // Finds the sphere-in renderer by scene path under the "AppMain" object and caps its
            // scale at 90. If that object or path is absent, Find returns null and this line
            // throws.
            var screenMesh = GameObject.Find("AppMain").transform.Find("VRView/Renderers/spherein").GetComponent<ScreenMeshSpherein>();
            screenMesh.mMaxScaleSize = 90.0f;

            // Switches the view to sphere-out mode by broadcasting a message rather than calling
            // the view directly.
            Message.Send<C2C_Change_VRMode>(new C2C_Change_VRMode { _Mode = VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT });
        }

        /// <summary>
        /// The decoder manager takes five player slots: the Ijk player goes in the first and the
        /// AVPro player in the fourth, and the rest are null. Hardware decoding is then enabled for
        /// both live device video and video files.
        /// </summary>
        protected override void InitDecoder()
        {
            var decoderMgr = MonoSingleton<DecoderManager>.Instance;
            var ijkPlayer = new IjkMediaPlayerCtrl();
            var avPlayer = new AVProMediaPlayerCtrl();
            decoderMgr.Init(ijkPlayer, null, null, avPlayer, null);
            MonoSingleton<DecoderManager>.Instance.SetCurrentDeviceHardware(true);
            MonoSingleton<DecoderManager>.Instance.SetCurrentVideoFileHardware(true);
        }

        /// <summary>
        /// Registers each generic command against the device IO type it is sent or received as.
        /// Several commands are paired with IOTYPE.MAX rather than a specific device type, for
        /// example search, connect request, file request, video stream start and stop, and record
        /// start and stop responses. FillEnumRawDic is called last, after every AddPair.
        /// </summary>
        protected override void InitMapCmd2Raw()
        {
            AddPair(ENUM_COMMAND_DEF.REQ_SEARCH_DEVICE, LORVEVEX.IOTYPE.MAX);
            AddPair(ENUM_COMMAND_DEF.RSP_SEARCH_DEVICE, LORVEVEX.IOTYPE.AW_IOTYPE_USER_IPCAM_SEARCH_DEVICE);

            AddPair(ENUM_COMMAND_DEF.REQ_CONNECT_DEVICE, LORVEVEX.IOTYPE.MAX);
            // Four different device IO types all map to RSP_CONNECT_DEVICE: success, failure, too
            // many clients and timeout reconnect. Code handling that response has to look at the
            // message's own IO type to tell the outcomes apart.
            AddPair(ENUM_COMMAND_DEF.RSP_CONNECT_DEVICE, LORVEVEX.IOTYPE.AW_IOTYPE_USER_IPCAM_CONNECT_SUCESS);
            AddPair(ENUM_COMMAND_DEF.RSP_CONNECT_DEVICE, LORVEVEX.IOTYPE.AW_IOTYPE_USER_IPCAM_CONNECT_FAILED);
            AddPair(ENUM_COMMAND_DEF.RSP_CONNECT_DEVICE, LORVEVEX.IOTYPE.AW_IOTYPE_USER_IPCAM_CONNECT_FAILED_TOO_MANY_CLIENTS);
            AddPair(ENUM_COMMAND_DEF.RSP_CONNECT_DEVICE, LORVEVEX.IOTYPE.AW_IOTYPE_USER_IPCAM_TIMEOUT_RECONNECT_RESP);


            AddPair(ENUM_COMMAND_DEF.REQ_NET_CONNECT_STATE, LORVEVEX.IOTYPE.NAT_CMD_NET_CONNECT_STATE);

            AddPair(ENUM_COMMAND_DEF.REQ_DELETE_FILE, LORVEVEX.IOTYPE.NAT_CMD_DELETE_FILE);
            AddPair(ENUM_COMMAND_DEF.RSP_DELETE_FILE, LORVEVEX.IOTYPE.NAT_CMD_DELETE_FILE_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD, LORVEVEX.IOTYPE.NAT_CMD_CHECK_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_CHECK_TF_CARD, LORVEVEX.IOTYPE.NAT_CMD_CHECK_TF_CARD_RESP);
            // Card insert and remove notifications are registered as responses with no request
            // here. The same IO types are paired again further down with REQ and RSP commands.
            AddPair(ENUM_COMMAND_DEF.RSP_INSERT_TF_CARD, LORVEVEX.IOTYPE.NAT_CMD_INSERT_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_REMOVE_TF_CARD, LORVEVEX.IOTYPE.NAT_CMD_REMOVE_TF_CARD);

            AddPair(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST, LORVEVEX.IOTYPE.NAT_CMD_GET_FILE_LIST);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_FILE_LIST, LORVEVEX.IOTYPE.NAT_CMD_GET_FILE_LIST_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_REQUEST_FILE, LORVEVEX.IOTYPE.MAX);
            AddPair(ENUM_COMMAND_DEF.RSP_REQUEST_FILE, LORVEVEX.IOTYPE.MAX);

            AddPair(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, LORVEVEX.IOTYPE.NAT_CMD_GET_THUMBNAIL);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_THUMBNAIL, LORVEVEX.IOTYPE.NAT_CMD_GET_THUMBNAIL_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_START_NET_RECORD_PREVIEW, LORVEVEX.IOTYPE.NAT_CMD_START_NET_RECORD_PREVIEW);
            AddPair(ENUM_COMMAND_DEF.RSP_START_NET_RECORD_PREVIEW, LORVEVEX.IOTYPE.NAT_CMD_START_NET_RECORD_PREVIEW_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_STOP_NET_RECORD_PREVIEW, LORVEVEX.IOTYPE.NAT_CMD_STOP_NET_RECORD_PREVIEW);
            AddPair(ENUM_COMMAND_DEF.RSP_STOP_NET_RECORD_PREVIEW, LORVEVEX.IOTYPE.NAT_CMD_STOP_NET_RECORD_PREVIEW_RESP);

            // For remove card, insert card, take-picture sound, off-line, turn-off-Wi-Fi and
            // record-to-full-disk, the request and the response share one IO type.
            AddPair(ENUM_COMMAND_DEF.REQ_REMOVE_TF_CARD, LORVEVEX.IOTYPE.NAT_CMD_REMOVE_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_REMOVE_TF_CARD, LORVEVEX.IOTYPE.NAT_CMD_REMOVE_TF_CARD);

            AddPair(ENUM_COMMAND_DEF.REQ_INSERT_TF_CARD, LORVEVEX.IOTYPE.NAT_CMD_INSERT_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_INSERT_TF_CARD, LORVEVEX.IOTYPE.NAT_CMD_INSERT_TF_CARD);

            AddPair(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD, LORVEVEX.IOTYPE.NAT_CMD_FORMAT_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_FORMAT_TF_CARD, LORVEVEX.IOTYPE.NAT_CMD_FORMAT_TF_CARD_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, LORVEVEX.IOTYPE.REQ_SET_PHOTO_MODE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_PHOTO_MODE, LORVEVEX.IOTYPE.RSP_SET_PHOTO_MODE);

            AddPair(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, LORVEVEX.IOTYPE.NAT_CMD_TIME_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.RSP_TIME_TAKE_PHOTO, LORVEVEX.IOTYPE.NAT_CMD_TIME_TAKE_PHOTO_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO, LORVEVEX.IOTYPE.NAT_CMD_AUTO_TIME_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.RSP_AUTO_TAKE_PHOTO, LORVEVEX.IOTYPE.NAT_CMD_AUTO_TIME_TAKE_PHOTO_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, LORVEVEX.IOTYPE.NAT_CMD_NOTION_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.RSP_NOTION_TAKE_PHOTO, LORVEVEX.IOTYPE.NAT_CMD_NOTION_TAKE_PHOTO_RESP);

            AddPair(ENUM_COMMAND_DEF.RSP_MOTION_TAKE_PHOTO_FINISH, LORVEVEX.IOTYPE.NAT_CMD_MOTION_TAKE_PHOTO_FINISH);

            AddPair(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, LORVEVEX.IOTYPE.NAT_CMD_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.RSP_TAKE_PHOTO, LORVEVEX.IOTYPE.NAT_CMD_TAKE_PHOTO_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_TAKE_PIC_SOUND, LORVEVEX.IOTYPE.NAT_CMD_TAKE_PIC_SOUND);
            AddPair(ENUM_COMMAND_DEF.RSP_TAKE_PIC_SOUND, LORVEVEX.IOTYPE.NAT_CMD_TAKE_PIC_SOUND);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, LORVEVEX.IOTYPE.NAT_CMD_SET_PHOTO_QUALITY);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_PHOTO_QUALITY, LORVEVEX.IOTYPE.NAT_CMD_SET_PHOTO_QUALITY_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, LORVEVEX.IOTYPE.REQ_SET_VIDEO_MODE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_VIDEO_MODE, LORVEVEX.IOTYPE.RSP_SET_VIDEO_MODE);

            AddPair(ENUM_COMMAND_DEF.REQ_START_VIDEO_STREAM, LORVEVEX.IOTYPE.MAX);
            AddPair(ENUM_COMMAND_DEF.RSP_START_VIDEO_STREAM, LORVEVEX.IOTYPE.MAX);

            AddPair(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM, LORVEVEX.IOTYPE.MAX);
            AddPair(ENUM_COMMAND_DEF.RSP_STOP_VIDEO_STREAM, LORVEVEX.IOTYPE.MAX);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION, LORVEVEX.IOTYPE.NAT_CMD_SET_RECORDER_DURATION);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_RECORDER_DURATION, LORVEVEX.IOTYPE.NAT_CMD_SET_RECORDER_DURATION_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME, LORVEVEX.IOTYPE.NAT_CMD_SET_RECORDER_DELAY_TIME);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_RECORDER_DELAY_TIME, LORVEVEX.IOTYPE.NAT_CMD_SET_RECORDER_DELAY_TIME_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_ON_OFF, LORVEVEX.IOTYPE.NAT_CMD_RECORD_ON_OFF);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_ON_OFF, LORVEVEX.IOTYPE.NAT_CMD_RECORD_ON_OFF_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_START, LORVEVEX.IOTYPE.NAT_CMD_REQ_RECORD_START);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_START, LORVEVEX.IOTYPE.MAX);

            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_STOP, LORVEVEX.IOTYPE.NAT_CMD_REQ_RECORD_STOP);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_STOP, LORVEVEX.IOTYPE.MAX);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_RECORDER_QUALITY, LORVEVEX.IOTYPE.NAT_CMD_SET_RECORDER_QUALITY);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_RECORDER_QUALITY, LORVEVEX.IOTYPE.NAT_CMD_SET_RECORDER_QUALITY_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_SLOW_RECORD_VEDIO_SIZE, LORVEVEX.IOTYPE.NAT_CMD_SET_VIDEO_SIZE);
            AddPair(ENUM_COMMAND_DEF.RSP_SLOW_RECORD_VEDIO_SIZE, LORVEVEX.IOTYPE.NAT_CMD_SET_VIDEO_SIZE_ACK);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_SLOW_GRAPHY, LORVEVEX.IOTYPE.NAT_CMD_SET_SLOW_GRAPHY);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_SLOW_GRAPHY, LORVEVEX.IOTYPE.NAT_CMD_SET_SLOW_GRAPHY_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_GET_WIFI_PWD, LORVEVEX.IOTYPE.NAT_CMD_GET_WIFIPWD);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_WIFI_PWD, LORVEVEX.IOTYPE.NAT_CMD_GET_WIFIPWD_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_WIFI_PWD, LORVEVEX.IOTYPE.NAT_CMD_SET_WIFI_PWD);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_WIFI_PWD, LORVEVEX.IOTYPE.MAX);

            AddPair(ENUM_COMMAND_DEF.REQ_GET_CONFIG, LORVEVEX.IOTYPE.NAT_CMD_GET_CONFIG);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_CONFIG, LORVEVEX.IOTYPE.NAT_CMD_GET_CONFIG_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_SYNC_TIME, LORVEVEX.IOTYPE.NAT_CMD_SET_TIME);
            AddPair(ENUM_COMMAND_DEF.RSP_SYNC_TIME, LORVEVEX.IOTYPE.NAT_CMD_SET_TIME_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_EXPOSURE, LORVEVEX.IOTYPE.NAT_CMD_SET_EXPOSURE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_EXPOSURE, LORVEVEX.IOTYPE.NAT_CMD_SET_EXPOSURE_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, LORVEVEX.IOTYPE.NAT_CMD_SET_WHITE_BALANCE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_WHITE_BALANCE, LORVEVEX.IOTYPE.NAT_CMD_SET_WHITE_BALANCE_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_LED_FREQ, LORVEVEX.IOTYPE.NAT_CMD_LED_FREQ);
            AddPair(ENUM_COMMAND_DEF.RSP_LED_FREQ, LORVEVEX.IOTYPE.NAT_CMD_LED_FREQ_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_MUTE, LORVEVEX.IOTYPE.NAT_CMD_SET_MUTE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_MUTE, LORVEVEX.IOTYPE.NAT_CMD_SET_MUTE_RESP);

            // The key-tone commands reuse the mute IO types, so REQ_SET_KEYTONE and REQ_SET_MUTE
            // go out with the same device code.
            AddPair(ENUM_COMMAND_DEF.REQ_SET_KEYTONE, LORVEVEX.IOTYPE.NAT_CMD_SET_MUTE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_KEYTONE, LORVEVEX.IOTYPE.NAT_CMD_SET_MUTE_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_LIST_IMAGE_ROTATION, LORVEVEX.IOTYPE.NAT_CMD_LIST_IMAGE_ROTATION);
            AddPair(ENUM_COMMAND_DEF.RSP_LIST_IMAGE_ROTATION, LORVEVEX.IOTYPE.NAT_CMD_LIST_IMAGE_ROTATION_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_LED_ON_OFF, LORVEVEX.IOTYPE.NAT_CMD_LED_ON_OFF);
            AddPair(ENUM_COMMAND_DEF.RSP_LED_ON_OFF, LORVEVEX.IOTYPE.NAT_CMD_LED_ON_OFF_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_WATERMARK, LORVEVEX.IOTYPE.NAT_CMD_SET_WATERMARK);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_WATERMARK, LORVEVEX.IOTYPE.NAT_CMD_SET_WATERMARK_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_FACTORY_RESET, LORVEVEX.IOTYPE.NAT_CMD_FACTORY_RESET);
            AddPair(ENUM_COMMAND_DEF.RSP_FACTORY_RESET, LORVEVEX.IOTYPE.NAT_CMD_FACTORY_RESET_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_RECORDER_BITRATE, LORVEVEX.IOTYPE.NAT_CMD_SET_RECORDER_BITRATE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_RECORDER_BITRATE, LORVEVEX.IOTYPE.NAT_CMD_SET_RECORDER_BITRATE_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_SCREEN_SLEEP, LORVEVEX.IOTYPE.NAT_CMD_SCREEN_SLEEP);
            AddPair(ENUM_COMMAND_DEF.RSP_SCREEN_SLEEP, LORVEVEX.IOTYPE.NAT_CMD_SCREEN_SLEEP_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_OFF_LINE, LORVEVEX.IOTYPE.AW_IOTYPE_USER_IPCAM_OFF_LINE);
            AddPair(ENUM_COMMAND_DEF.RSP_OFF_LINE, LORVEVEX.IOTYPE.AW_IOTYPE_USER_IPCAM_OFF_LINE);

            AddPair(ENUM_COMMAND_DEF.REQ_GET_IQPARAM, LORVEVEX.IOTYPE.NAT_CMD_GET_IQPARAM);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_IQPARAM, LORVEVEX.IOTYPE.NAT_CMD_GET_IQPARAM_RESP);

            AddPair(ENUM_COMMAND_DEF.REQ_TURN_OFF_WIFI, LORVEVEX.IOTYPE.NAT_CMD_TURN_OFF_WIFI);
            AddPair(ENUM_COMMAND_DEF.RSP_TURN_OFF_WIFI, LORVEVEX.IOTYPE.NAT_CMD_TURN_OFF_WIFI);

            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_TO_FULL_DISK, LORVEVEX.IOTYPE.NAT_CMD_RECORD_TO_FULL_DISK);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_TO_FULL_DISK, LORVEVEX.IOTYPE.NAT_CMD_RECORD_TO_FULL_DISK);

            AddPair(ENUM_COMMAND_DEF.REQ_LOSTVIDEOPACK, LORVEVEX.IOTYPE.AW_AVIOCTRL_EVENT_VIDEOLOST);
            AddPair(ENUM_COMMAND_DEF.RSP_LOSTVIDEOPACK, LORVEVEX.IOTYPE.AW_IOTYPE_USER_IPCAM_LOSTVIDEOPACK_RESP);

            FillEnumRawDic();
        }

        /// <summary>
        /// Takes at most one message per call. All out-parameters start at zero so that a call
        /// returning false leaves nothing to read.
        /// </summary>
        protected override void Update()
        {
            int sendID = 0;
            int type = 0;
            IntPtr data = IntPtr.Zero;
            int len = 0;
            IntPtr extra = IntPtr.Zero;
            int extraLength = 0;
            int videoTrunkSize = 0;
            if (UNJni.UnityGetMessage(ref videoTrunkSize, ref sendID, ref data, ref len, ref type, ref extra, ref extraLength))
            {
                byte[] payload = null;
                // A zero length leaves payload null rather than an empty array. The same holds for
                // the extra buffer below, so IOMsg and the handlers must accept null.
                if (len != 0)
                {
                    payload = new byte[len];
                    System.Runtime.InteropServices.Marshal.Copy(data, payload, 0, len);
                }

                byte[] exeption = null;
                if (extraLength != 0)
                {
                    exeption = new byte[extraLength];
                    System.Runtime.InteropServices.Marshal.Copy(extra, exeption, 0, extraLength);
                }

                // Both buffers are copied into managed arrays before UnityFinishGetMessage is
                // called with the returned chunk size. After that, the message no longer depends
                // on the native pointers.
                UNJni.UnityFinishGetMessage(videoTrunkSize);
                // The raw int type is cast straight to IOTYPE, so a value the enum does not define
                // passes through unchanged. ProcessPackage dispatches on that type.
                LORVEVEX.IOMsg msg = new IOMsg(sendID, payload, (LORVEVEX.IOTYPE)type, exeption, extraLength);

                ProcessPackage(msg.getIOCtrlType(), msg);
            }
        }

        /// <summary>
        /// Destroying this component runs the full Deinit, including the stream stop request and
        /// the native client shutdown.
        /// </summary>
        public void OnDestroy()
        {
            Deinit();
        }

        /// <summary>
        /// Builds a request message from the raw IO type and arguments, which Send then accepts.
        /// </summary>
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.CreateReqMsg(rawCmd, inputparams);
        }

        /// <summary>
        /// Null input and any object that is not an IOMsg are ignored silently, with no log and no
        /// exception.
        /// </summary>
        public override void Send(object data)
        {
            if (data != null)
            {
                IOMsg msg = data as LORVEVEX.IOMsg;
                if (msg != null)
                {
                    sendIOCtrl(msg);
                }
            }
        }

		/// <summary>
		/// Logs the IO type's name in yellow rich text. It then passes the session id, the type as
		/// an int, the data and its length to the native send.
		/// </summary>
		public void sendIOCtrl(IOMsg ioCtrlMessage)
		{
            Debug.Log(string.Format("==========> <color=yellow>{0:g}</color>", ioCtrlMessage.getIOCtrlType()));
            UNJni.UnitySendIOCtrl(ioCtrlMessage.getSid(), (int)ioCtrlMessage.getIOCtrlType(), ioCtrlMessage.getData(), ioCtrlMessage.getLen());
		}

        /// <summary>
        /// Logs and disconnects the given session id through the native client. Unlike ReDeinit, it
        /// leaves the client running.
        /// </summary>
        public void disConnectDevice(int sid)
        {
            Debug.Log("disConnectDevice() sid = " + sid);
            UNJni.UnityDisConnectDevice(sid);
        }

        /// <summary>
        /// Logs and shuts down the native client, without stopping the stream or disconnecting a
        /// session first.
        /// </summary>
        public void deInitService()
        {
            Debug.Log("deInitService()");
            UNJni.UnityDeInitNetClient();
        }

        /// <summary>
        /// Reads the creation time from fixed character positions in the file name: year at 0–3,
        /// month at 4–5, day at 6–7, hour at 9–10, minute at 11–12 and second at 13–14. Character 8
        /// is skipped. A name shorter than 15 characters throws ArgumentOutOfRangeException, and
        /// non-numeric digits throw FormatException.
        /// </summary>
        public override void SetFileCreateTime(RawFile file)
        {
            var name = file.getName();
            int year = Convert.ToInt32(name.Substring(0, 4));
            int month = Convert.ToInt32(name.Substring(4, 2));
            int day = Convert.ToInt32(name.Substring(6, 2));
            int hour = Convert.ToInt32(name.Substring(9, 2));
            int minute = Convert.ToInt32(name.Substring(11, 2));
            int second = Convert.ToInt32(name.Substring(13, 2));
            file.setCreateTime(year, month, day, hour, minute, second);
        }

        public override void SetDefaultPortraitOrientation()
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }

        /// <summary>
        /// Loads the device-specific scene by name. That scene must be included in the build's
        /// scene list.
        /// </summary>
        public override void SwitchToSceneEntity()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("AppMain_LORVEVEX");
        }

        /// <summary>
        /// Runs the Wi-Fi check as soon as the app regains focus, instead of waiting up to a second
        /// for the next timer tick.
        /// </summary>
        void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                NotifyWifiChange();
            }
        }

        /// <summary>
        /// With no connected device, this starts a native device search. Otherwise it compares the
        /// SSID in the device's config with the phone's current SSID and, on a mismatch, resets the
        /// connection and UI state.
        /// </summary>
        void NotifyWifiChange()
        {
            if (MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice() == null)
            {
                var result = UNJni.UnitySearchDevice();
                // A result of zero or less from UnitySearchDevice is treated as a failure to start
                // the search thread. It is only logged and not retried here.
                if (result <= 0)
                {
                    Debug.Log("Create Search Device Thread Failed!");
                }
            }
            else
            {
                // A config without an "ssid" entry leaves currentSsid empty, so the comparison
                // below is made against an empty string.
                var connectStatus = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG, 0);
                string currentSsid = string.Empty;
                if (connectStatus.ContainsKey("ssid"))
                {
                    currentSsid = (string)connectStatus["ssid"];
                }
                if (currentSsid != PiMessage.getCurrentSSID())
                {
                    Debug.LogError("currentSsid: " + currentSsid);
                    Debug.LogError("getCurrentSSID: " + PiMessage.getCurrentSSID());
                    // Mismatch teardown: re-initialise the manager and mark it offline, then
                    // switch the UI to the connect view when allowed. After that it clears the
                    // connected device and the capture-count and recording flags, and closes
                    // confirm dialogs.
                    MonoSingleton<HardwareInterfaceManager>.Instance.ReInit();

                    MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, false);

                    // When the jump status is SHARE_FINISH_NOT_CONNECT_DEVICE, the tab reset and
                    // the connect view are both skipped. The rest of the teardown still runs.
                    if(PISettingDeviceParser.GetJumpStatus() == PISettingDeviceParser.JUMP_STATUS.SHARE_FINISH_NOT_CONNECT_DEVICE)
                    {
                        //break jump state
                    }
                    else
                    {
                        CoreFramework.Message.Send<C2C_SetSwitchBar_Index>(new C2C_SetSwitchBar_Index() { _Index = 0 });
                        CoreFramework.Bool_Base_Msg.Send<V2V_Show_ConnectView>(true);
                    }

                    MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().SetConnectDevice(null);
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCountCapture(false);
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetRecording(false);

					MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
                    // Fetches the stop-record response command and runs ProcessRsp with a null
                    // argument, so that its response handling executes without any reply from the
                    // device.
                    var stopRecordRsp = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_RECORD_STOP_CMD>();
                    stopRecordRsp.ProcessRsp(null);
                }
            }
        }
    }
}
