/*
 * Connects the RZ camera plugin to the generic remote-device service and translates between the
 * two. Init opens the plugin with two byte callbacks and queues each one onto the main thread
 * through Loom. Outgoing requests are built by CreateMsg and passed to the plugin by Send.
 * Incoming response bytes become IOMsg objects that ProcessPackage routes by their IOType, and
 * report bytes are always tagged as file-list replies. The string callbacks named OnRZ… handle
 * connection, detachment, authorization and firmware results by updating the connected-device
 * record, the online state and the UI; the static isUpgraded flag carries an upgrade result over
 * to the next firmware-version report.
 */
namespace HardwareInterface.RZ
{
    using System;
    using System.Collections;
    using CoreFramework;
    using HardwareInterface;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class RZService : RemoteDeviceServiceBase<IOTYPE, IOMsg>
    {
        public static int KeepaliveCounter;

        public RZService() : base()
        {

        }

        /// <summary>
        /// Returns the same "RZ" string that OnUILoadComplete passes to SetConnectDevice.
        /// </summary>
        public override string _DeviceManifacture
        {
            get { return "RZ"; }
        }

        public override void Init()
        {
            // Keeps the screen from dimming or locking while the app runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // The plugin answers from its own side; replies and reports are handled on the main thread.
            RZPlugin.Open(data => Loom.QueueOnMainThread(() => OnReciveResponseData(data)),
                data => Loom.QueueOnMainThread(() => OnReciveReportData(data)));

            // The base initialization runs only after the plugin is open and both callbacks are
            // registered.
            base.Init();

            // Limits sharing to the six listed platforms before the share manager is initialized
            // on the next line.
            MonoSingleton<PIShareManager>.Instance.SetAvailablePlatforms(
           Platform.WEIXIN,
           Platform.WEIXIN_CIRCLE,
           Platform.QQ,
           Platform.QZONE,
           Platform.FACEBOOK,
           Platform.YOUTUBE
           );
            MonoSingleton<PIShareManager>.Instance.Init(true, true, false, true);
        }

        public override void OnUILoadComplete()
        {
            base.OnUILoadComplete();
            // RAW is the display mode chosen for this device once the UI has loaded.
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.RAW);
            // Offers four mesh view modes; RZCaptureCenterView sets the same four again whenever
            // it is enabled.
            UIViewSingleton<ViewModeView>.Instance.SetAvaliableViewMode(new VRView.ENUM_SHOWMESH_MODE[]
            {
                VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN,
                VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT,
                VRView.ENUM_SHOWMESH_MODE.SMT_ASTEROID,
                VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO
            });
            // Records "RZ" as the connected device, with empty strings for the other two
            // arguments.
            HardwareInterfaceManager.Instance.GetLocalDeviceService().SetConnectDevice("RZ", string.Empty, string.Empty);
        }

        protected override void InitDecoder()
        {
            DecoderManager instance = MonoSingleton<DecoderManager>.Instance;
            DecoderBase deviceDecoder = null;
            RZDeviceStreamDecoder streamDecoder = new RZDeviceStreamDecoder();
            RZVideoFileDecoder rZVideoFileDecoder = new RZVideoFileDecoder();
            // The arguments are positional, so their order matters; the first and third slots get
            // no decoder, while the stream, video-file and photo slots get RZ decoders.
            instance.Init(
                deviceDecoder, 
                streamDecoder, 
                null, 
                rZVideoFileDecoder, 
                new RZPhotoDecoder());
        }

        public override void Deinit()
        {
            // Disconnect stops the stream and the decoder before the base teardown runs.
            Disconnect();
            base.Deinit();
        }

        public override void StartVideoStream()
        {
            // The decoder is started before the base service starts the stream, and
            // StopVideoStream stops it in the same way before the base stop runs.
            MonoSingleton<DecoderManager>.Instance.StartDeviceDecoder();
            base.StartVideoStream();
        }
        public static bool isStreamAvailable = true;

        IEnumerator DelayStartStream()
        {
            yield return new WaitForSeconds(4.0f);
        }

        public override void StopVideoStream()
        {
            MonoSingleton<DecoderManager>.Instance.StopDecoder();
            base.StopVideoStream();
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.CreateReqMsg(rawCmd, inputparams);
        }

        /// <summary>
        /// Each request goes to the camera through the plugin as its message text.
        /// </summary>
        public override void Send(object data)
        {
            // Anything that is not an IOMsg, including null, makes `as` return null, so it is
            // dropped without being sent.
            IOMsg msg = data as IOMsg;
            if (msg != null)
            {
                RZPlugin.Send(msg.Format());
            }
        }

        public override string GetPhotoParam(string filePathName)
        {
            return string.Empty;
        }

        public override string GetVideoParam(string filePathName)
        {
            return string.Empty;
        }

        public void OnReciveResponseData(byte[] data)
        {
            // The reply type is read from the bytes by CreateRspMsg, and ProcessPackage dispatches
            // on that type.
            IOMsg iOMsg = IOMsg.CreateRspMsg(data);
            ProcessPackage(iOMsg.IOType, iOMsg);
        }

        public void OnReciveReportData(byte[] data)
        {
            // Every report is forced to the REQ_GET_FILE_LIST type, whatever it contains, so it
            // follows the same path as a file-list reply.
            IOMsg iOMsg = IOMsg.CreateRspMsg(IOTYPE.REQ_GET_FILE_LIST, data);
            ProcessPackage(iOMsg.IOType, iOMsg);
        }

        protected override void InitMapCmd2Raw()
        {
            // Search and video-stream start or stop map to IOTYPE.NONE, and file request maps to
            // IOTYPE.MAX, so none of these commands has a distinct IOTYPE of its own.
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

            AddPair(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, IOTYPE.REQ_SET_VIDEO_MODE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_VIDEO_MODE, IOTYPE.RSP_SET_VIDEO_MODE);

            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_START, IOTYPE.REQ_RECORD_START);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_START, IOTYPE.RSP_RECORD_START);

            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_STOP, IOTYPE.REQ_RECORD_STOP);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_STOP, IOTYPE.RSP_RECORD_STOP);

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

            AddPair(ENUM_COMMAND_DEF.REQ_FIRMWARE_UPDATE, IOTYPE.REQ_FIRMWARE_UPDATE);
            AddPair(ENUM_COMMAND_DEF.RSP_FIRMWARE_UPDATE, IOTYPE.RSP_FIRMWARE_UPDATE);

            AddPair(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD, IOTYPE.REQ_FORMAT_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_FORMAT_TF_CARD, IOTYPE.RSP_FORMAT_TF_CARD);

            AddPair(ENUM_COMMAND_DEF.REQ_FACTORY_RESET, IOTYPE.REQ_FACTORY_RESET);
            AddPair(ENUM_COMMAND_DEF.RSP_FACTORY_RESET, IOTYPE.RSP_FACTORY_RESET);

            AddPair(ENUM_COMMAND_DEF.REQ_START_VIDEO_STREAM, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.RSP_START_VIDEO_STREAM, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM, IOTYPE.NONE);
            AddPair(ENUM_COMMAND_DEF.RSP_STOP_VIDEO_STREAM, IOTYPE.NONE);

            // FillEnumRawDic runs last, after every AddPair call, so any pair added after this
            // line would be missed by it.
            FillEnumRawDic();
        }

        public override void SetFileCreateTime(RawFile file)
        {
            string fn = file.getName();
            Debug.LogWarning("filename: " + fn);
            // The name is parsed at fixed positions: year from characters 0–3, month 5–6, day 8–9,
            // hour 11–12, minute 14–15 and second 17–18, skipping one separator character between
            // fields. A name shorter than 19 characters makes Substring throw
            // ArgumentOutOfRangeException, and a field that is not digits makes Convert.ToInt32
            // throw FormatException.
            int year = Convert.ToInt32(fn.Substring(0, 4));
            int month = Convert.ToInt32(fn.Substring(5, 2));
            int day = Convert.ToInt32(fn.Substring(8, 2));
            int hour = Convert.ToInt32(fn.Substring(11, 2));
            int min = Convert.ToInt32(fn.Substring(14, 2));
            int sec = Convert.ToInt32(fn.Substring(17, 2));
            file.setCreateTime(year, month, day, hour, min, sec);
        }

        public void Connect()
        {
            Debug.LogError("RZ Connect");
            // Passes an empty IOMsg to the search-device response handler, so that handler runs
            // without any reply from the device.
            RSP_SEARCH_DEVICE_CMD search_cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SEARCH_DEVICE_CMD>();
            search_cmd.ProcessRsp(new IOMsg());
            // Stores a fixed firmware-version string on the connected device; OnRZGetFwVersion
            // later replaces it with any reported value other than "Fail".
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION, "00000000");
        }

        public void Disconnect()
        {
            Debug.LogError("RZ Disconnect");
            // Goes through the remote device service, and then stops the decoder directly.
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StopVideoStream();
            MonoSingleton<DecoderManager>.Instance.StopDecoder();
        }

        public void OnReadSPI(string s)
        {
            string strTmp = string.Empty;
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ReSetUV(strTmp);
        }

        public void OnRZCheckIC(string s)
        {
            // Only the exact string "ok" counts as authorized; any other value opens the
            // unauthorized dialog, and confirming that dialog quits the application.
            if (s == "ok")
            {
                UIViewSingleton<PIToastView>.Instance.Show("AUTHORIZED");
            }
            else
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("app_unauthorized_user")
                , () => { Application.Quit(); }
                , null
                , -1f
                , PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_UNAUTHORIZED
                , PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
        }

        public void OnRZReceiver(string s)
        {
            // The argument is ignored; every call shows the attach toast and asks for the capture
            // center to be shown.
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("view_device_attach"));
            Simple_Msg.Send<V2V_Show_CaptureCenter>();
        }

        public void OnRZConnect(string s)
        {
            Debug.LogError("RZ OnRZConnect");

            // Uses the same simulated search response as Connect, then requests the device
            // configuration with no parameters.
            RSP_SEARCH_DEVICE_CMD search_cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SEARCH_DEVICE_CMD>();
            search_cmd.ProcessRsp(new IOMsg());

            GetFwVersion();
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_CONFIG, new object[0]);
        }

        public void VerifyDevice(string s)
        {
            Debug.LogError("RZ VerifyDevice");

            // Only the exact string "Fail" opens the dialog, and its confirm action does nothing.
            // Unlike OnRZCheckIC, the app keeps running.
            if ("Fail" == s)
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("app_unauthorized_user")
                , () => { return; }
                , null
                , -1f
                , PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_UNAUTHORIZED
                , PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
        }

        public void GetFwVersion()
        {
            Debug.LogError("GetFwVersion");
        }

        /// <summary>
        /// Set by OnRZUpgradeFirmware and cleared by the next OnRZGetFwVersion. It is static, so
        /// every instance shares it.
        /// </summary>
        private static bool isUpgraded = false;
        public void OnRZGetFwVersion(string s)
        {
            Debug.LogError("RZ OnRZGetFwVersion: " + s);
            // The check uses the stored version before the new report overwrites it. For example,
            // if the stored value is "A" and the post-upgrade report is "A", the success toast
            // appears; a report of "B" shows nothing. In both cases the flag is cleared.
            if (isUpgraded)
            {
                string fwVer = HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION);
                Debug.LogError("mFwVersion: " + fwVer);
                if (s == fwVer)
                {
                    UIViewSingleton<PIToastView>.Instance.Show("OnRZGetFwVersion Upgrade Succuess!");
                }
                isUpgraded = false;
            }

            // "Fail" leaves the stored version unchanged; any other string, including an empty
            // one, replaces it.
            if (s != "Fail")
            {
                HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION, s);
            }
        }

        public void UpgradeFirmware(string path)
        {
            Debug.LogError("UpgradeFirmware: " + path);

        }

        public void OnRZUpgradeFirmware(string s)
        {
            Debug.LogError("RZ OnRZUpgradeFirmware: " + s);
            // After the result toast and the upgrade flag, the device is treated as offline with
            // the same teardown that OnRZDisconnect uses.
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            UIViewSingleton<PIToastView>.Instance.Show("OnRZUpgradeFirmware Upgrade Complete!");
            isUpgraded = true;

            HardwareInterfaceManager.Instance.SetOnline(false, false);
            Simple_Msg.Send<N2C_OfflineError>();
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StopVideoStream();
            MonoSingleton<DecoderManager>.Instance.StopDecoder();

            // Moves the switch bar back to index 0 and shows the connect view, so the user can
            // connect again.
            CoreFramework.Message.Send<C2C_SetSwitchBar_Index>(new C2C_SetSwitchBar_Index() { _Index = 0 });
            Bool_Base_Msg.Send<V2V_Show_ConnectView>(true);

        }

        public void OnRZDisconnect(string s)
        {
            Debug.LogError("RZ OnRZDisconnect");
            // "onDisconnect" adds nothing, "Detached" adds a toast, and every value, recognized or
            // not, goes through the offline teardown below.
            if (s == "onDisconnect")
            {
            }
            else if (s == "Detached")
            {
                UIViewSingleton<PIToastView>.Instance.Show(
                    Singleton<LocalizationConfig>.Instance.GetStringByName("view_device_detach"));
            }

            // Marks the service offline, broadcasts the offline error, then stops the stream and
            // the decoder.
            HardwareInterfaceManager.Instance.SetOnline(false, false);
            Simple_Msg.Send<N2C_OfflineError>();
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StopVideoStream();
            MonoSingleton<DecoderManager>.Instance.StopDecoder();

            CoreFramework.Message.Send<C2C_SetSwitchBar_Index>(new C2C_SetSwitchBar_Index() { _Index = 0 });
            Bool_Base_Msg.Send<V2V_Show_ConnectView>(true);
        }

        IEnumerator CheckIC()
        {
            yield return new WaitForSeconds(1.0f);

            //Image alpha
            string param1 = "<IC_AUTH_ALPHA_PLACEHOLDER>";
            //Image sign
            string param2 = "<IC_AUTH_SIGN_PLACEHOLDER>";

            // The text is encoded with Encoding.Default, which depends on the platform. The log
            // line reads four bytes, so the encoded text must be at least four bytes long.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(param1);
            byte[] bytesread = new byte[bytes.Length];
            Debug.Log("ExtensionOperateSPIWrite:" + bytes[0] + ":" + bytes[1] + ":" + bytes[2] + ":" + bytes[3]);
        }

        public override void SwitchToSceneEntity()
        {
            // Loads the scene by name, so a scene called "AppMain_RZ" must be included in the
            // build.
            SceneManager.LoadScene("AppMain_RZ");
        }

        public override void SetDefaultPortraitOrientation()
        {
            // This device's default portrait orientation is the upside-down variant.
            Screen.orientation = ScreenOrientation.PortraitUpsideDown;
        }
    }
}
