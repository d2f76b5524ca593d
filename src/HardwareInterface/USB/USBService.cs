/*
 * Runs a USB-connected camera as a remote device service. At startup it configures sharing, the
 * message dialog and decoders, and it maps each framework command to a USB IOTYPE. Raw byte arrays
 * from the device become IOMsg objects that go to ProcessPackage. String callbacks drive
 * connection, disconnection and chip authorization. Authorization has three steps: CheckIC sets
 * _CheckingIC and shows a checking dialog, OnUSBCheckIC clears the flag and reports the result,
 * and OnUSBConnect closes any open dialog while a check is pending. File capture times and
 * thumbnail paths are both taken from fixed positions in the file name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HardwareInterface;
using CoreFramework;

namespace HardwareInterface.USB
{   
    public class USBService : RemoteDeviceServiceBase<IOTYPE, IOMsg>
    {
        public static int KeepaliveCounter = 0;

        /// <summary>
        /// Set to true only by CheckFirstInsertDevice when it receives "true", and never cleared in
        /// this class; while it is true, every OnUSBConnect closes the open confirm dialog.
        /// </summary>
        public bool isFirstCheckIC = false;

        /// <summary>
        /// Init hands this prefab to the confirm message manager, so it must be assigned in the
        /// Inspector before Init runs.
        /// </summary>
        public GameObject _OverrideMessageViewPrefab;

        /// <summary>
        /// True from the start of CheckIC until OnUSBCheckIC receives a result, in either branch.
        /// </summary>
        bool _CheckingIC = false;

        public override bool _NeedServerVersionAutoUpdate
        {
            get
            {
                return true;
            }
        }

        public override string _DeviceManifacture
        {
            get
            {
                return "USB";
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            // The base initialization runs first, before the sharing and dialog setup below.
            base.Init();

            MonoSingleton<PIShareManager>.Instance.SetAvailablePlatforms(new Platform[] { Platform.WEIXIN, Platform.WEIXIN_CIRCLE, Platform.FACEBOOK });
            MonoSingleton<PIShareManager>.Instance.Init(false, true, true, false);

            MonoSingleton<PIConfirmMessageViewManager>.Instance._Prefab = _OverrideMessageViewPrefab;

            // Keeps the screen awake for the whole session; nothing in this class restores the
            // sleep timeout.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        public override void OnUILoadComplete ()
        {
            base.OnUILoadComplete ();

            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.PRERENDERTEXTURE);

            // Limits the view mode picker to these four mesh modes.
            CoreFramework.UIViewSingleton<ViewModeView>.Instance.SetAvaliableViewMode(new VRView.ENUM_SHOWMESH_MODE[] { VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN, VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT, VRView.ENUM_SHOWMESH_MODE.SMT_ASTEROID, VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO });


            // Registers "USB" as the connected device, with empty strings for the other two
            // arguments.
            HardwareInterfaceManager.Instance.GetLocalDeviceService().SetConnectDevice("USB", string.Empty, string.Empty);
            // Photo quality value 1 is requested again on every UI load.
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, 1);
        }

        /// <summary>
        /// 初始化解码器
        /// </summary>
        protected override void InitDecoder()
        {
             DecoderManager decoderManager=    MonoSingleton<DecoderManager>.Instance;
             DecoderBase deviceDecoder=null;
             DecoderBase streamDecoder= new USBDeviceStreamDecoder();
             AVProMediaPlayerCtrl videoFileDecoder = new USBVideoFileDecoder();
            DecoderBase photoDecoder = new USBPhotoDecoder();
             // There is no device decoder and the third slot is empty. Slot order follows
             // DecoderManager.Init.
             decoderManager.Init(deviceDecoder, streamDecoder,null,videoFileDecoder, photoDecoder); 
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        public override void Deinit() 
        {
            // The stop-stream command is sent while base state is still live, before base.Deinit
            // tears it down.
            HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM);
            base.Deinit(); 
        }


        /// <summary>
        /// 开启直播
        /// </summary>
        public override void StartVideoStream() 
        {
            // The decoder is started before the base stream starts, and StopVideoStream stops it
            // before the base stream stops, so the two are torn down in reverse order.
            MonoSingleton<DecoderManager>.Instance.StartDeviceDecoder(); 
            base.StartVideoStream();
        }

        /// <summary>
        /// 关闭直播
        /// </summary>
        public override void StopVideoStream() 
        { 
            MonoSingleton<DecoderManager>.Instance.StopDecoder();
            base.StopVideoStream();
        }


        /// <summary>
        /// 获取拍照参数
        /// </summary>
        public override string GetPhotoParam(string filePathName)
        {
            // Returns an empty string for any path; GetVideoParam below does the same.
            return string.Empty;
        }

        /// <summary>
        /// 获取录像参数
        /// </summary>
        public override string GetVideoParam(string filePathName)
        {
            return string.Empty;
        }

        public void OnReciveResponseData(byte[] data)
        {
            // CreateRspMsg reads the message type from the data itself.
            IOMsg msg = IOMsg.CreateRspMsg(data);
            ProcessPackage(msg.IOType, msg);
        }

        public void OnReciveReportData(byte[] data)
        {
            // The type is fixed to REQ_GET_FILE_LIST whatever the payload holds, so every report
            // is handled as file-list traffic.
            IOMsg msg = IOMsg.CreateRspMsg(IOTYPE.REQ_GET_FILE_LIST, data);
            ProcessPackage(msg.IOType, msg);
        }


        /// <summary>
        /// Pairs each framework command with its USB IOTYPE. Search, stream start/stop and
        /// brightness map to NONE, and the request-file pair maps to MAX. FillEnumRawDic runs after
        /// every pair is added, so any new pair must be added above it.
        /// </summary>
        protected override void InitMapCmd2Raw()
        {
            AddPair(ENUM_COMMAND_DEF.REQ_SEARCH_DEVICE, IOTYPE.NONE); 
            AddPair(ENUM_COMMAND_DEF.RSP_SEARCH_DEVICE, IOTYPE.NONE); 
            AddPair(ENUM_COMMAND_DEF.REQ_GET_CONFIG, IOTYPE.REQ_GET_CONFIG); 
            AddPair(ENUM_COMMAND_DEF.RSP_GET_CONFIG, IOTYPE.RSP_GET_CONFIG); 
            AddPair(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE, IOTYPE.REQ_CONNECT_KEEPALIVE); 
            AddPair(ENUM_COMMAND_DEF.RSP_CONNECT_KEEPALIVE, IOTYPE.RSP_CONNECT_KEEPALIVE); 
            AddPair(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, IOTYPE.REQ_SET_PHOTO_MODE); 
            AddPair(ENUM_COMMAND_DEF.RSP_SET_PHOTO_MODE, IOTYPE.RSP_SET_PHOTO_MODE); 
            AddPair(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, IOTYPE.REQ_TAKE_PHOTO); 
            AddPair(ENUM_COMMAND_DEF.RSP_TAKE_PHOTO, IOTYPE.RSP_TAKE_PHOTO); 
            AddPair(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, IOTYPE.REQ_TIME_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.RSP_TIME_TAKE_PHOTO, IOTYPE.RSP_TIME_TAKE_PHOTO); 
            AddPair(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, IOTYPE.REQ_SET_VIDEO_MODE); 
            AddPair(ENUM_COMMAND_DEF.RSP_SET_VIDEO_MODE, IOTYPE.RSP_SET_VIDEO_MODE); 
            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_START, IOTYPE.REQ_RECORD_START); 
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_START, IOTYPE.RSP_RECORD_START); 
            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_STOP, IOTYPE.REQ_RECORD_STOP); 
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_STOP, IOTYPE.RSP_RECORD_STOP); 
            AddPair(ENUM_COMMAND_DEF.REQ_SET_RTSP_MODE, IOTYPE.REQ_SET_RTSP_MODE); 
            AddPair(ENUM_COMMAND_DEF.RSP_SET_RTSP_MODE, IOTYPE.RSP_SET_RTSP_MODE); 
            AddPair(ENUM_COMMAND_DEF.REQ_RTSP_START, IOTYPE.REQ_RTSP_START); 
            AddPair(ENUM_COMMAND_DEF.RSP_RTSP_START, IOTYPE.RSP_RTSP_START); 
            AddPair(ENUM_COMMAND_DEF.REQ_RTSP_STOP, IOTYPE.REQ_RTSP_STOP); 
            AddPair(ENUM_COMMAND_DEF.RSP_RTSP_STOP, IOTYPE.RSP_RTSP_STOP); 
            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_TIME, IOTYPE.REQ_RECORD_TIME); 
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_TIME, IOTYPE.RSP_RECORD_TIME); 
            AddPair(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD, IOTYPE.REQ_CHECK_TF_CARD); 
            AddPair(ENUM_COMMAND_DEF.RSP_CHECK_TF_CARD, IOTYPE.RSP_CHECK_TF_CARD); 
            AddPair(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST, IOTYPE.REQ_GET_FILE_LIST); 
            AddPair(ENUM_COMMAND_DEF.RSP_GET_FILE_LIST, IOTYPE.RSP_GET_FILE_LIST); 
            AddPair(ENUM_COMMAND_DEF.REQ_DELETE_FILE, IOTYPE.REQ_DELETE_FILE); 
            AddPair(ENUM_COMMAND_DEF.RSP_DELETE_FILE, IOTYPE.RSP_DELETE_FILE); 
            AddPair(ENUM_COMMAND_DEF.REQ_REQUEST_FILE, IOTYPE.MAX); 
            AddPair(ENUM_COMMAND_DEF.RSP_REQUEST_FILE, IOTYPE.MAX); 
            AddPair(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, IOTYPE.REQ_GET_THUMBNAIL); 
            AddPair(ENUM_COMMAND_DEF.RSP_GET_THUMBNAIL, IOTYPE.RSP_GET_THUMBNAIL); 
            AddPair(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, IOTYPE.REQ_SET_PHOTO_QUALITY); 
            AddPair(ENUM_COMMAND_DEF.RSP_SET_PHOTO_QUALITY, IOTYPE.RSP_SET_PHOTO_QUALITY); 
            AddPair(ENUM_COMMAND_DEF.REQ_SET_RECORDER_QUALITY, IOTYPE.REQ_SET_RECORDER_QUALITY); 
            AddPair(ENUM_COMMAND_DEF.RSP_SET_RECORDER_QUALITY, IOTYPE.RSP_SET_RECORDER_QUALITY); 
            AddPair(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION, IOTYPE.REQ_FIRMWARE_VERSION); 
            AddPair(ENUM_COMMAND_DEF.RSP_FIRMWARE_VERSION, IOTYPE.RSP_FIRMWARE_VERSION); 
            AddPair(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD, IOTYPE.REQ_FORMAT_TF_CARD); 
            AddPair(ENUM_COMMAND_DEF.RSP_FORMAT_TF_CARD, IOTYPE.RSP_FORMAT_TF_CARD); 
            AddPair(ENUM_COMMAND_DEF.REQ_FACTORY_RESET, IOTYPE.REQ_FACTORY_RESET); 
            AddPair(ENUM_COMMAND_DEF.RSP_FACTORY_RESET, IOTYPE.RSP_FACTORY_RESET); 
            AddPair(ENUM_COMMAND_DEF.REQ_START_VIDEO_STREAM, IOTYPE.NONE); 
            AddPair(ENUM_COMMAND_DEF.RSP_START_VIDEO_STREAM, IOTYPE.NONE); 
            AddPair(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM, IOTYPE.NONE); 
            AddPair(ENUM_COMMAND_DEF.RSP_STOP_VIDEO_STREAM, IOTYPE.NONE); 
            AddPair(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, IOTYPE.REQ_SET_WHITE_BALANCE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_WHITE_BALANCE, IOTYPE.RSP_SET_WHITE_BALANCE); 
            AddPair(ENUM_COMMAND_DEF.REQ_SET_BRIGHTNESS, IOTYPE.NONE); 
            AddPair(ENUM_COMMAND_DEF.RSP_SET_BRIGHTNESS, IOTYPE.NONE); 
            FillEnumRawDic();
        }

        /// <summary> 
        /// 执行文件拍摄时间赋值 USB模式
        /// </summary>
        public override void SetFileCreateTime(RawFile file)
        {
            string filename = file.getName();

            int year = Convert.ToInt32(filename.Substring(0, 4));
            int month = Convert.ToInt32(filename.Substring(5, 2));
            int day = Convert.ToInt32(filename.Substring(8, 2));
            int hour = Convert.ToInt32(filename.Substring(11, 2));
            int minute = Convert.ToInt32(filename.Substring(14, 2));
            int second = Convert.ToInt32(filename.Substring(17, 2));

            // Drops a four-character extension, so the length test sees only the base name. A base
            // name longer than 19 characters carries an offset in seconds from index 20 on, with
            // index 19 skipped. For example, a 22-character base name ending in "10" adds 10
            // seconds.
            filename = filename.Substring(0, filename.Length - 4);
            if (filename.Length > 19)
            {
                string offset = filename.Substring(20, filename.Length - 20);
                int off = Convert.ToInt32(offset);
                second += off;
                // Overflowing seconds carry into the minute, hour and date. For example, second 55
                // with offset 10 gives 65, which becomes second 5 and minute + 1.
                if (second >= 60)
                {
                    DateTime t = new DateTime(year, month, day, hour, minute, 0).AddSeconds(second);
                    year = t.Year; month = t.Month; day = t.Day; hour = t.Hour; minute = t.Minute; second = t.Second;
                }
            }

            // When the sum stays below 60, the seconds are passed on as they are, without going
            // through DateTime.
            file.setCreateTime(year, month, day, hour, minute, second);
        }
        /// <summary>
        /// 执行文件本地缩略图路径赋值 USB模式
        /// </summary>
        public override void SetLocalThumbFullPathNameByFileName(RawFile file)
        {
            // Only the first 19 characters are used, so a name with an offset suffix shares its
            // thumbnail with the name that has no suffix.
            string path = HardwareInterfaceManager.Instance.GetLocalDeviceService().GetThumbPath(HardwareInterfaceManager.getFileNameNoEx(file.getName().Substring(0, 19)) + ".jpg");
            file.setThumbLocal(path);
        }


        /// <summary>
        /// 连接设备
        /// </summary>
        public void Connect()
        {
        }
        /// <summary>
        /// 断开设备连接
        /// </summary>
        public void Disconnect()
        {
        }

        public void OnReadSPI(string s)
        {
        
            string strUV = string.Empty;
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ReSetUV(strUV);        
        }

        public void OnUSBCheckIC(string s)
        {
            // Only the exact string "ok" counts as authorized. Any other value shows the
            // unauthorized dialog, and confirming that dialog quits the application.
            if (s == "ok")
            {
                // Invoke finds the method by name after one second, so renaming
                // UICheckICAuthorized breaks this call without a compile error.
                Invoke("UICheckICAuthorized", 1.0f);
            }
            else
            {

                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("security_warning_unauthorized"), () => { Application.Quit(); }, null, -1.0f,
                    PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_UNAUTHORIZED, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

            }
            _CheckingIC = false;
        }

        void UICheckICAuthorized()
        {
            Debug.Log("Excute UICheckICAuthorized");
            // Closes the checking dialog first, then shows the authorized toast.
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("security_warning_authorized"));
        }

        public void CheckFirstInsertDevice(string res)
        {
            // The comparison is exact and case-sensitive. Any other value only logs an error and
            // leaves isFirstCheckIC as it was.
            if (res.Equals("true"))
            {
                Debug.LogFormat("InsertDevice isFirstCheckIC={0}", res);
                isFirstCheckIC = true;
            }
            else
            {
                Debug.LogErrorFormat("InsertDevice isFirstCheckIC={0}", res);
            }
        }

        public void OnUSBReceiver(string s)
        {
           UIViewSingleton<PIToastView>.Instance.Show(s);         
        }

        public void OnUSBConnect(string s)
        {
            // Cleared on every connect; the field belongs to the base class.
            _bFirstInit = false;
            if (_CheckingIC || isFirstCheckIC)
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            }
            ATrace.Log("OnUSBConnect:" + s);
            // An empty IOMsg is passed to the search-device response command, so a USB connect
            // runs the same path as a device search reply.
            RSP_SEARCH_DEVICE_CMD cmd = HardwareInterfaceManager.Instance.GetRemoteDeviceService().GetCmd<RSP_SEARCH_DEVICE_CMD>();
            cmd.ProcessRsp(new IOMsg());
        }

        public void OnUSBDisconnect(string s)
        {
            // Whatever the value of s, the same offline steps below run.
            if (s == "onDisconnect")
            {
            }
            else if (s == "onDettach")
            {
            }


            // Marks the device offline, resets the switch bar to index 0, broadcasts the offline
            // error, and closes any open dialog.
            MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, true);
            Message.Send<C2C_SetSwitchBar_Index>(new C2C_SetSwitchBar_Index() { _Index = 0 });

            Simple_Msg.Send<N2C_OfflineError>();


            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        }



        public void OnUSBPhoneCall(string param)
        {
            // An incoming phone call stops any USB capture recording.
            MonoSingleton<USBCaptureHelper>.Instance.StopRecord();
        }



        /// <summary>
        /// Coroutine: it must be started with StartCoroutine, because calling it directly does
        /// nothing.
        /// </summary>
        public System.Collections.IEnumerator CheckIC()
        {
            // The flag is set before the two-second wait, so a connect during the wait closes the
            // dialog.
            _CheckingIC = true;
            yield return new WaitForSeconds(2.0f);

            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            // Shows the checking dialog with 5.0f as its fourth argument and no callbacks.
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("security_warning_authorize_checking"), null, null, 5.0f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

            string revs = "<IC_AUTH_PARAM_1>";
            string ff  = "<IC_AUTH_PARAM_2>";
            // Encoding.Default depends on the platform, so the logged byte values can differ from
            // one platform to another.
            byte[] buffer = System.Text.Encoding.Default.GetBytes(revs);
            byte[] bufferread = new byte[buffer.Length];

            Debug.Log("ExtensionOperateSPIWrite:" + buffer[0] + ":" + buffer[1] + ":" + buffer[2] + ":" + buffer[3] );
        }


        public bool IsConnected()
        {                      
            return true;
        }

        public void SetResolution(int v)
        {
            int w= 0, h= 0;
            if (v == 0)
            {
                w = 3040;
                h = 1520;
            }
            if (v == 1)
            {
                w = 1920;
                h = 960;
            }           
        }

        public static bool isStreamAvailable = true;

        public override void SwitchToSceneEntity()
        {
            // The scene name must match a scene included in the build.
            UnityEngine.SceneManagement.SceneManager.LoadScene("AppMain_USB");
        }
        public override void SetDefaultPortraitOrientation()
        {
            // The default portrait orientation for USB mode is upside-down portrait.
            Screen.orientation = ScreenOrientation.PortraitUpsideDown;
        }
    }
}
