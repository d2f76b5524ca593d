/*
 * Connects the app to a camera and drives it from Unity. It opens three TCP channels and a UDP
 * search socket to the camera. Outgoing command messages are turned into bytes and each type is
 * sent over its own channel. Incoming frames are read both as protocol responses and as three-byte
 * camera key events. Preview video starts either through a native stream call on a worker thread
 * or through the player decoder, and StopVideoStream tears it down. A keepalive coroutine pings
 * the camera about every two seconds, and the socket disconnect callback only sets a flag that
 * Update acts on later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;
using TNet;
using System.Globalization;



namespace HardwareInterface.TQ
{
    /// <summary>
    /// Specialises the remote device service with IOTYPE as the raw command type and IOMsg as the
    /// message type. Every connection setting here assumes the camera answers at ServerIP.
    /// </summary>
    public class TQService : RemoteDeviceServiceBase<IOTYPE, IOMsg>
    {
        /// <summary>
        /// Port for the UDP search socket; InitServer passes it to searchSocket.Init together with
        /// UDPRadioIp.
        /// </summary>
        private static int UDPPort = 18889;
        /// <summary>
        /// Only the starting value of videoUrl; StartVideoStream always replaces it with the
        /// tq_video_url setting before loading a stream.
        /// </summary>
        private static string defaultVideoUrl = "rtp://@:20000";

        /// <summary>
        /// Casts whatever remote service the manager holds, so it throws InvalidCastException if
        /// any other service type is active.
        /// </summary>
        public static TQService Instance
        {
            get
            {
                return (TQService)MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService();
            }
        }


        /// <summary>
        /// MsgProtocol carries general commands and is the only channel whose disconnect sets
        /// _HasDisconnect. FileListProtocol carries file list requests, and LoopReceiveProtocol
        /// receives the fixed mode frames from Send. All three must be assigned before Awake runs,
        /// or InitServer throws.
        /// </summary>
        public TcpProtocol MsgProtocol;
        public TcpProtocol FileListProtocol;
        public TcpProtocol LoopReceiveProtocol;
        public TcpProtocol FirmwareProtocol;
        public TNSocket searchSocket;
        public string ServerIP = "192.168.100.1";

        private int TCPPort = 8888;
        private int TCPListenerPort = 8866;
        private int TCPFirmwareProt = 18890;

        /// <summary>
        /// Read once when the component is created; the tq_udp_radio_ip setting overrides the
        /// default target of search requests.
        /// </summary>
        private string UDPRadioIp = AppSettings.Get("tq_udp_radio_ip", "192.168.100.255");
        private bool isPlayingVideoStream;
        /// <summary>
        /// Set by OnMsgDisconnect and cleared by Update or NotifyWifiChange, which then take the
        /// app offline.
        /// </summary>
        private bool _HasDisconnect = false;
        /// <summary>
        /// Tracks whether a camera key started recording, so the next key 0 frame stops recording
        /// instead of switching to video mode.
        /// </summary>
        private bool IsRecord = false;

        //心跳包没收到回应，表示断开连接
        private bool _KeepAliveNoRsp = false;

        //搜索服务，不应发送心跳包 ,对方反馈“当前状态不应该发送心跳包”
        private bool _CheckingKeepAlive = false;

        /// <summary>
        /// Read by the native stream worker thread after StartVideoStream has set it.
        /// </summary>
        private string videoUrl = defaultVideoUrl;


        public override string _DeviceManifacture
        {
            get { return "TQ"; }
        }

        //执行验证
        public void VerifyDevice(Action<bool> onVerifyFinish)
        {
            // The native key check blocks, so it runs on its own thread; a return value of 0
            // counts as success and any other value as failure.
            Thread t = new Thread(new ThreadStart(() =>
            {
                int ret = UNJni.UnityCheckoutKey(ServerIP, 2325, 1);
                bool isVerifySuc = (ret == 0);

                // Loom queues the callback onto the Unity main thread, so onVerifyFinish may touch
                // UI even though the check ran on a worker thread.
                Loom.QueueOnMainThread(() =>
                {
                    UnityEngine.Debug.LogWarning("Verify Result: " + ret + "  Suc:" + isVerifySuc);
                    onVerifyFinish.Excute(isVerifySuc);

                }, 0);
            }));
            t.Start();
        }



        /// <summary>
        /// Opens all channels as soon as the component exists, then limits sharing to the three
        /// listed platforms.
        /// </summary>
        void Awake()
        {
            InitServer();

            MonoSingleton<PIShareManager>.Instance.SetAvailablePlatforms(
           Platform.WEIXIN, Platform.WEIXIN_CIRCLE, Platform.FACEBOOK
           );
        }

        /// <summary>
        /// After the base UI setup, frames are shown in raw mode and the view mode picker offers
        /// only the five listed mesh modes.
        /// </summary>
        public override void OnUILoadComplete()
        {
            base.OnUILoadComplete();
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetShowMode(PanoBoardRenderMaterialManager.ESHOWMODE.RAW);

            CoreFramework.UIViewSingleton<ViewModeView>.Instance.SetAvaliableViewMode
                (
                 VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT,
                 VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN,
                 VRView.ENUM_SHOWMESH_MODE.SMT_ASTEROID,
                 VRView.ENUM_SHOWMESH_MODE.SMT_VR,
                 VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO
                );
        }

        /// <summary>
        /// Takes the create time from the first 15 characters of the file name, read as
        /// yyyyMMdd_HHmmss with the invariant culture.
        /// </summary>
        public override void SetFileCreateTime(RawFile file)
        {
            try
            {
                string format = "yyyyMMdd_HHmmss";
                // A name shorter than the format throws here, and a prefix that does not match the
                // pattern makes ParseExact throw; both cases end in the base fallback.
                string str_Time = file.getName().Substring(0, format.Length);
                DateTime dateTime = DateTime.ParseExact(str_Time, format, CultureInfo.InvariantCulture);
                int year = dateTime.Year;
                int mon = dateTime.Month;
                int day = dateTime.Day;
                int hour = dateTime.Hour;
                int minute = dateTime.Minute;
                int second = dateTime.Second;

                file.setCreateTime(year, mon, day, hour, minute, second);
            }
            catch (Exception)
            {
                // Any failure leaves the choice of create time to the base implementation.
                base.SetFileCreateTime(file);
            }


        }


        /// <summary>
        /// Both platform properties return false, so InitDecoder always takes its last branch and
        /// StartVideoStream depends only on the decoder manager's hardware flag.
        /// </summary>
        bool IsAndroidPlatform
        {
            get { return false; }
        }

        bool IsIOSPlatform
        {
            get { return false; }
        }


        /// <summary>
        /// Each branch passes the decoder manager one set of decoders and hardware flags. Only the
        /// third branch can run here, and it leaves the device hardware flag untouched.
        /// </summary>
        protected override void InitDecoder()
        {
            if (IsAndroidPlatform)
            {
                MonoSingleton<DecoderManager>.Instance.Init(
                   null,
                   new YJDeviceStreamDecoder(),
                   null,
                   null, null);

                MonoSingleton<DecoderManager>.Instance.SetCurrentDeviceHardware(true);
                MonoSingleton<DecoderManager>.Instance.SetCurrentVideoFileHardware(true);
            }
            else if (IsIOSPlatform)
            {
                MonoSingleton<DecoderManager>.Instance.Init(
                  null,
                  null,
                  null,
                  null, null);

                MonoSingleton<DecoderManager>.Instance.SetCurrentDeviceHardware(true);
                MonoSingleton<DecoderManager>.Instance.SetCurrentVideoFileHardware(true);
            }
            else
            {
                MonoSingleton<DecoderManager>.Instance.Init(
                    null,
                    null,
                                 null,
                                 null, null);

                MonoSingleton<DecoderManager>.Instance.SetCurrentVideoFileHardware(true);
            }
        }


        /// <summary>
        /// Stops the screen from dimming while the service is active, before the base
        /// initialisation runs.
        /// </summary>
        public override void Init()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            base.Init();

        }

        /// <summary>
        /// Base teardown runs first, then any running stream is stopped and the Android status bar
        /// is hidden.
        /// </summary>
        public override void Deinit()
        {
            base.Deinit();
            StopVideoStream();

            AndroidStatusBar.statusBarState = AndroidStatusBar.States.Hidden;
        }


        public override void StartVideoStream()
        {
            // GetLocalIP returns null when no local address shares the camera's subnet prefix, and
            // then no stream is started.
            if (GetLocalIP() == null)
            {
                UnityEngine.Debug.LogWarning("Can't find camera ip !");
                return;
            }

        
            // isPlayingVideoStream becomes true at the end of the worker thread, after the native
            // start call returns, or at once on the non-native path.
            if (isPlayingVideoStream) return;
            base.StartVideoStream();

            // The setting overrides the field default on every start, so changing tq_video_url
            // takes effect at the next call.
            videoUrl = AppSettings.Get("tq_video_url", "rtsp://192.168.100.1/stream0");

            // The device decoder starts before either stream path, so it is ready when frames
            // arrive.
            MonoSingleton<DecoderManager>.Instance.StartDeviceDecoder();

            // True only when the decoder manager reports device hardware decoding, since both
            // platform flags are false.
            if (IsAndroidPlatform||IsIOSPlatform || MonoSingleton<DecoderManager>.Instance.GetCurrentDeviceHardware())
            {
                // Captured by the lambda and reassigned there; the value from the native call is
                // only logged.
                int ret = -10;
                // The native start call blocks, so it runs on a worker thread; until that thread
                // finishes, isPlayingVideoStream stays false and another call is not blocked by
                // it.
                new Thread(new ThreadStart(() =>
                 {
                           int isSDK = 1;

                     // Windows player and editor pass 0 to the native call, and every other
                     // platform passes 1.
                     if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer ||
                         UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
                     {
                         isSDK = 0;
                     }
                     ret = UNJni.UnityStartIpcamStreamByURL(videoUrl, isSDK);

                     UnityEngine.Debug.Log("TQ Start stream RET:" + ret);
                     // A result of -2 gets exactly one retry after a 500 ms pause. Any other
                     // result, including a second -2, still ends with isPlayingVideoStream set to
                     // true.
                     if (ret==-2)
                     {
                         Thread.Sleep(500);
                         UnityEngine.Debug.Log("Wait 0.5s!");

                         ret = UNJni.UnityStartIpcamStreamByURL(videoUrl, isSDK);
                         UnityEngine.Debug.Log("TQ Start stream RET1:" + ret);

                     }
                     isPlayingVideoStream = true;
                 })).Start();
            }
            else
            {
                // Without hardware decoding, the current player decoder loads the URL directly and
                // playback is marked as running at once.
                MonoSingleton<DecoderManager>.Instance.GetCurrentPlayerDecoder().Load(videoUrl, true);
                isPlayingVideoStream = true;
            }
            UnityEngine.Debug.LogWarning("Cur Decoder:" + MonoSingleton<DecoderManager>.Instance.GetCurrentDecoder());
            UnityEngine.Debug.LogWarning("Load Video from Url:" + videoUrl);
        }

        /// <summary>
        /// Repeats the worker body of StartVideoStream after an extra 1.5 s wait, reading the URL
        /// from settings itself and touching no instance state.
        /// </summary>
        static void NewThreads()
        {
            Thread.Sleep(1500);
            int ret = -10;
            string videoUrl = AppSettings.Get("tq_video_url", "rtsp://192.168.100.1/stream0");

            int isSDK = 1;

            if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer ||
                UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
            {
                isSDK = 0;
            }
            ret = UNJni.UnityStartIpcamStreamByURL(videoUrl, isSDK);

            UnityEngine.Debug.Log("TQ Start stream RET:" + ret);
            if (ret==-2)
            {
                Thread.Sleep(500);
                UnityEngine.Debug.Log("Wait 0.5s!");

                ret = UNJni.UnityStartIpcamStreamByURL(videoUrl, isSDK);
                UnityEngine.Debug.Log("TQ Start stream RET1:" + ret);

            }
        }

        /// <summary>
        /// Does nothing unless a start path has set isPlayingVideoStream. When it runs, it stops
        /// the decoder, then the base stream only if the camera subnet is still reachable, then the
        /// native stream, and clears the flag.
        /// </summary>
        public override void StopVideoStream()
        {
            if (isPlayingVideoStream)
            {
                MonoSingleton<DecoderManager>.Instance.StopDecoder();

                if (GetLocalIP() != null)
                {
                    base.StopVideoStream();
                }

                UNJni.UnityStopIpcamStreamByURL();
                isPlayingVideoStream = false;
            }
        }



        /// <summary>
        /// MsgProtocol and FileListProtocol share TCPPort, while LoopReceiveProtocol uses
        /// TCPListenerPort. All three send received bytes into OnReceiveData.
        /// </summary>
        public void InitServer()
        {
            //init命令端口
            MsgProtocol.Init(ServerIP, TCPPort, OnConnect, OnMsgDisconnect, OnError, OnReceiveData, TcpProtocol.NetMode.SendAndReceive);
            MsgProtocol.ConnectToTcpEndPoint(null);
            FileListProtocol.Init(ServerIP, TCPPort, OnConnect, OnDisconnect, OnError, OnReceiveData, TcpProtocol.NetMode.SendAndReceive);
            FileListProtocol.ConnectToTcpEndPoint(null);
            LoopReceiveProtocol.Init(ServerIP, TCPListenerPort, OnConnect, OnDisconnect, OnError, OnReceiveData, TcpProtocol.NetMode.SendAndReceive);
            LoopReceiveProtocol.ConnectToTcpEndPoint(null);

            searchSocket.Init(UDPRadioIp, UDPPort, SocketType.Dgram, ProtocolType.Udp);
            // Removing the handler before adding it means repeated calls, such as
            // DoFirstSearchDevice calling InitServer again, leave exactly one subscription instead
            // of one per call.
            searchSocket.onReceiveData -= OnReceiveData;
            searchSocket.onReceiveData += OnReceiveData;
        }

        /// <summary>
        /// Reflects only the command channel; the file list and listener channels may be down while
        /// this returns true.
        /// </summary>
        public bool IsConnecting
        {
            get
            {
                return MsgProtocol.isSocketConnected;
            }
        }


        /// <summary>
        /// Success and failure callbacks are wired to the command channel only; the other two
        /// reconnect without reporting.
        /// </summary>
        public void Reconnect(Action<string> onConnectSuc = null, Action<string> onConnectFailed = null)
        {
            MsgProtocol.ReConnect(onConnectSuc, onConnectFailed);
            FileListProtocol.ReConnect(null, null);
            LoopReceiveProtocol.ReConnect(null, null);
        }

        void OnConnect(string param)
        {
            Debug.LogWarning("OnConnect: " + param);
        }

        /// <summary>
        /// Only raises a flag, because this callback may not run on the main thread; Update does
        /// the UI and state work later.
        /// </summary>
        void OnMsgDisconnect(string param)
        {
            _HasDisconnect = true;
        }

        void OnDisconnect(string param)
        {
            Debug.LogError("OnDisconnect: " + param);
        }

        void OnError(string param)
        {
            Debug.LogError("OnError: " + param);
        }

        /// <summary>
        /// Adapts socket callbacks to the byte overload, passing the whole TBuffer array.
        /// </summary>
        void OnReceiveData(Socket socket, TBuffer buffer)
        {
            OnReceiveData(buffer.buffer);
        }

        /// <summary>
        /// Goes through the manager instead of this class, so the command takes the same mapping
        /// path as UI-issued commands.
        /// </summary>
        void TestSendCommandCMD(ENUM_COMMAND_DEF commandDef, params object[] obj)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(commandDef, obj);
        }


        /// <summary>
        /// Builds a request straight from an IOTYPE, skipping the ENUM_COMMAND_DEF mapping, and
        /// sends it through the routing in Send(object).
        /// </summary>
        public void CreateMsgAndSend(IOTYPE ioType, params object[] obj)
        {
            IOMsg msg = IOMsg.CreateReqMsg(ioType, obj);
            Send(msg);
        }

        public override void Send(ENUM_COMMAND_DEF cmd, params object[] inputparams)
        {
            base.Send(cmd, inputparams);
        }

        /// <summary>
        /// Builds the request IOMsg from the raw command and its arguments.
        /// </summary>
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.CreateReqMsg(rawCmd, inputparams);
        }

        /// <summary>
        /// Null data is ignored. Any non-null data must be an IOMsg, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public override void Send(object data)
        {
            if (data != null)
            {
                IOMsg msg = (IOMsg)data;
                byte[] reqData = msg.FormatToReqData();
                // An empty payload is logged and dropped, so no empty packet ever goes out on a
                // channel.
                if (reqData.Length == 0)
                {
                    UnityEngine.Debug.LogError(msg.IOType + " Req Data is Null!");
                    return;
                }

                Debug.LogWarning("Send: " + ByteToStr(reqData));

                switch (msg.IOType)
                {
                    // Search requests go out over UDP to UDPRadioIp; everything else uses TCP.
                    case IOTYPE.REQ_SEARCH_DEVICE:
                        searchSocket.UDPSend(reqData);
                        break;
                    case IOTYPE.REQ_GET_FILE_LIST:
                    case IOTYPE.REQ_CMD_NEXTFILE:
                        FileListProtocol.SendTcpPacket(TBuffer.Create(reqData));
                        break;
                    // The photo and video mode cases ignore reqData and send a fixed three-byte
                    // frame on LoopReceiveProtocol. It has the same head 10 and tail 170 that
                    // OnReceiveData matches, with middle byte 2 here and 0 for video mode.
                    case IOTYPE.REQ_SET_PHOTO_MODE:

                        byte[] data1 = new byte[3];
                        data1[0] = 10; data1[1] = 2; data1[2] = 170;

                        LoopReceiveProtocol.SendTcpPacket(TBuffer.Create(data1));
                        break;
                    case IOTYPE.REQ_SET_VIDEO_MODE:

                        byte[] data2 = new byte[3];
                        data2[0] = 10; data2[1] = 0; data2[2] = 170;

                        LoopReceiveProtocol.SendTcpPacket(TBuffer.Create(data2));
                        break;

                    // Every other request type goes over the command channel.
                    default:
                        MsgProtocol.SendTcpPacket(TBuffer.Create(reqData));
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the same bytes to both the command and listener channels.
        /// </summary>
        void SendMsg(byte[] arrBytes)
        {
            MsgProtocol.SendTcpPacket(TBuffer.Create(arrBytes));
            LoopReceiveProtocol.SendTcpPacket(TBuffer.Create(arrBytes));
        }

        void SendGetFileListCMD()
        {

        }

        /// <summary>
        /// Each frame is read twice: first as a response message, then as a key event from its
        /// first three bytes. A key frame can therefore also reach ProcessPackage if CreateRspMsg
        /// recognises it.
        /// </summary>
        void OnReceiveData(byte[] data)
        {
            try
            {
                //以下为TQ的相机按键
                IOMsg msg = IOMsg.CreateRspMsg(data);
                // The bytes are compared as decimal strings, for example a first byte of 10
                // becomes "10". A frame shorter than three bytes throws here, so the catch logs it
                // and ProcessPackage never sees it.
                string head = data[0].ToString();
                string button = data[1].ToString();
                string tail = data[2].ToString();

                // Key 0 toggles: when IsRecord is set it stops recording and clears the flag, and
                // otherwise it asks for video mode.
                if (head == "10" && button == "0" && tail == "170")
                {
                    if (IsRecord)
                    {
                        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_STOP);
                        IsRecord = false;
                    }
                    else
                        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE);
                }

                // Key 1 marks recording as started before sending the start command, so the next
                // key 0 frame stops it.
                if (head == "10" && button == "1" && tail == "170")
                {
                    IsRecord = true;
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_START);
                }
                if (head == "10" && button == "2" && tail == "170")
                {
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE);

                }
                if (head == "10" && button == "3" && tail == "170")
                {
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO);
                }
                // Keys 4 and 5 both show a toast and ask the camera for TF card state. Only key 4
                // also broadcasts C2C_TFCardPullOut.
                if (head == "10" && button == "4" && tail == "170")
                {
                    //tf_remove
                    CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(
                    Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_card_out"));

                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
                    CoreFramework.Bool_Base_Msg.Send<C2C_TFCardPullOut>(true);
                }
                if (head == "10" && button == "5" && tail == "170")
                {
                    //tf_insert
                    CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(
                        Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_card_in"));

                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);

                }
                // Key 6 takes the app offline and moves the switch bar to index 0, the same steps
                // Update takes after a disconnect.
                if (head == "10" && button == "6" && tail == "170")
                {

                    //shutdown
                    UnityEngine.Debug.Log("Automatic shutdown!");

                    CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(
                          Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_shutdown"));

                    MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, true);
                    CoreFramework.Message.Send(new C2C_SetSwitchBar_Index { _Index = 0 });
                }
                if (head == "10" && button == "7" && tail == "170")
                {
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_STOP);
                }

                // CreateRspMsg returns null for bytes that match no known IOTYPE; those frames are
                // only logged.
                if (msg != null)
                {
                    UnityLog("Receive Msg:" + ByteToStr(data));
                    ProcessPackage(msg.IOType, msg);
                }
                else
                {
                    UnityEngine.Debug.LogError("Can't Find Relate IOTYPE:\r\n" + ByteToStr(data));
                }
            }
            catch (Exception e)
            {
                // Any exception, including a short frame, is logged so that one bad frame does not
                // end the receive callback.
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Log calls are routed through Loom so they run on the Unity main thread even when a
        /// socket thread calls this.
        /// </summary>
        static void UnityLog(object message)
        {
            Loom.QueueOnMainThread(() =>
            {
                Debug.LogWarning(message);
            }, 0);
        }


        /// <summary>
        /// Looks for a local address whose text contains ServerIP up to its last dot. For an IPv4
        /// server this is the first three octets, so a match means the device is on the camera's
        /// subnet.
        /// </summary>
        string GetLocalIP()
        {
            IPAddress[] ipHost = Dns.GetHostEntry(Dns.GetHostName()).AddressList;

            if (ipHost.Length > 0)
            {
                foreach (var item in ipHost)
                {
                    IPAddress ipSever = IPAddress.Parse(ServerIP);
                    // Parsing ServerIP inside the loop repeats the same work on each pass; a
                    // ServerIP that is not a valid address makes IPAddress.Parse throw here.
                    string serverIP = ipSever.ToString().Substring(0, ipSever.ToString().LastIndexOf('.'));

                    if (item.ToString().Contains(serverIP))
                    {
                        return item.ToString();
                    }
                }
            }
            else
                return null;

            return null;
        }



        /// <summary>
        /// Loads UV parameters from param.txt and hands them to the render material manager. Any
        /// read error is logged and the current UV set is kept.
        /// </summary>
        void ReadLocalParam()
        {
            try
            {
                if (GetAvaliableParamsPath() != null)
                {
                    string param = File.ReadAllText(GetAvaliableParamsPath());

                    MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ReSetUV(param);

                    Debug.LogWarning("Load New Param From Mobile: " + param);

                    CoreFramework.UIViewSingleton<PIToastView>.Instance.Show("New Param From Mobile");
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// In the editor the folder is ./params/, and on a device it comes from the local device
        /// service's main path. The folder is created if missing, so every call may create it.
        /// </summary>
        public string GetAvaliableParamsPath()
        {
            string rootFolder = ".";
            string androidpath = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetMainPath("/params/");
            string fileParams = Application.isEditor ? rootFolder + "/params/" : androidpath;

            if (!Directory.Exists(fileParams))
            {
                Directory.CreateDirectory(fileParams);
            }

            string processedParam = fileParams + "param.txt";

            if (File.Exists(processedParam))
            {
                return processedParam;
            }
            else
            {
                // Returns null when param.txt is absent, which makes ReadLocalParam skip loading.
                UnityEngine.Debug.LogError("请检查根目录:" + fileParams + "\r\n有无 paramEncrypt.txt 或 param.txt");
                return null;
            }
        }

        /// <summary>
        /// The listener is added in Start and removed in OnDestroy, so the handler lives exactly as
        /// long as this component.
        /// </summary>
        void Start()
        {
            CoreFramework.Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        }

        public void OnDestroy()
        {
            CoreFramework.Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        }

        private void OnConnectDevice(RSP_CONNECT_DEVICE_CMD msg)
        {
        }



        /// <summary>
        /// Waits two seconds, then either drops the connection or sends one keepalive and schedules
        /// the next pass. This keeps pings about two seconds apart, plus any time spent paused.
        /// </summary>
        IEnumerator SendKeepaliveCmd()
        {
            yield return new WaitForSeconds(2f);

            // SetSeriviceWorkingStatus(true) sets this flag, so the running chain ends here by
            // marking the app offline and clearing the connected device.
            if (_KeepAliveNoRsp)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, false);
                MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().SetConnectDevice(null);
            }
            else
            {
                // Waits frame by frame while keepalive checking is paused by
                // SetCheckingSeriviceWorkingStatus(false); the ping resumes once checking is
                // turned back on.
                while (!_CheckingKeepAlive)
                {
                    yield return 0;
                }
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE);
                // Each pass starts the next coroutine instead of looping, so the chain ends only
                // through the _KeepAliveNoRsp branch.
                StartCoroutine(SendKeepaliveCmd());
            }
        }

        /// <summary>
        /// Going offline raises the no-response flag, stops checking and cancels the keepalive
        /// timer. Going online resets both flags and starts a new keepalive chain.
        /// </summary>
        public override void SetSeriviceWorkingStatus(bool isOffline)
        {
            Debug.Log("SetSeriviceWorkingStatus -> offline:" + isOffline);
            if (isOffline)
            {
                _KeepAliveNoRsp = true;
                _CheckingKeepAlive = false;

                MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_CONNECT_KEEPALIVE_CMD>();
            }
            else
            {
                _KeepAliveNoRsp = false;
                _CheckingKeepAlive = true;

                StartCoroutine(SendKeepaliveCmd());
            }
        }

        /// <summary>
        /// Pausing also cancels any pending keepalive timer. Resuming only sets the flag that
        /// SendKeepaliveCmd polls.
        /// </summary>
        public override void SetCheckingSeriviceWorkingStatus(bool isChecking)
        {
            //暂停心跳包
            if (!isChecking)
            {
                MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_CONNECT_KEEPALIVE_CMD>();
            }
            _CheckingKeepAlive = isChecking;
        }


        /// <summary>
        /// Letter and digit keys send test commands directly, for use with a keyboard.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                TestSendCommandCMD(ENUM_COMMAND_DEF.REQ_SYNC_TIME);
            }

            if (Input.GetKeyDown(KeyCode.R))
            {
                Reconnect();
            }

            if (Input.GetKeyDown(KeyCode.V))
            {
            }

            if (Input.GetKeyDown(KeyCode.X))
            {
                CreateMsgAndSend(IOTYPE.REQ_CMD_GET_Control_Recording);
            }

            if (Input.GetKeyDown(KeyCode.P))
            {
            }

            //固件
            if (Input.GetKeyDown(KeyCode.A))
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_FIRMWARE_UPDATE);
            }



            //回复到图库
            if (Input.GetKeyDown(KeyCode.O))
            {
                TestSendCommandCMD(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM);
            }


            if (Input.GetKeyDown(KeyCode.S))
            {
                CreateMsgAndSend(IOTYPE.REQ_SEARCH_DEVICE);
            }

            if (Input.GetKeyDown(KeyCode.C))
            {

                TestSendCommandCMD(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE);
                UnityEngine.Debug.LogError("REQ_CONNECT_KEEPALIVE");
            }

            if (Input.GetKeyDown(KeyCode.I))
            {
                CreateMsgAndSend(IOTYPE.REQ_GET_CONFIG);
            }

            if (Input.GetKeyDown(KeyCode.G))
            {
                TestSendCommandCMD(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
            }


            // Handles a disconnect flagged by OnMsgDisconnect on the main thread. The flag is
            // cleared first, so when the jump status says sharing has finished without a device,
            // the disconnect is dropped rather than handled later.
            if (_HasDisconnect)
            {
                _HasDisconnect = false;

                if (PISettingDeviceParser.GetJumpStatus() == PISettingDeviceParser.JUMP_STATUS.SHARE_FINISH_NOT_CONNECT_DEVICE)
                    return;

                MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, true);
                CoreFramework.Message.Send(new C2C_SetSwitchBar_Index { _Index = 0 });
            }
        }



        /// <summary>
        /// Each pair links an app command to a raw IOTYPE in both directions. FillEnumRawDic must
        /// run last, after every pair has been added.
        /// </summary>
        protected override void InitMapCmd2Raw()
        {
            AddPair(ENUM_COMMAND_DEF.REQ_SEARCH_DEVICE, IOTYPE.REQ_SEARCH_DEVICE);
            AddPair(ENUM_COMMAND_DEF.RSP_SEARCH_DEVICE, IOTYPE.RSP_SEARCH_DEVICE);

            AddPair(ENUM_COMMAND_DEF.REQ_CONNECT_DEVICE, IOTYPE.REQ_CONNECT_DEVICE);
            AddPair(ENUM_COMMAND_DEF.RSP_CONNECT_DEVICE, IOTYPE.RSP_CONNECT_DEVICE);

            AddPair(ENUM_COMMAND_DEF.REQ_CAPTURE_STATE, IOTYPE.REQ_CAPTURE_STATE);
            AddPair(ENUM_COMMAND_DEF.RSP_CAPTURE_STATE, IOTYPE.RSP_CAPTURE_STATE);

            AddPair(ENUM_COMMAND_DEF.REQ_GET_CONFIG, IOTYPE.REQ_GET_CONFIG);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_CONFIG, IOTYPE.RSP_GET_CONFIG);

            AddPair(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE, IOTYPE.REQ_CONNECT_KEEPALIVE);
            AddPair(ENUM_COMMAND_DEF.RSP_CONNECT_KEEPALIVE, IOTYPE.RSP_CONNECT_KEEPALIVE);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, IOTYPE.REQ_SET_PHOTO_MODE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_PHOTO_MODE, IOTYPE.RSP_SET_PHOTO_MODE);

            AddPair(ENUM_COMMAND_DEF.REQ_LIVE_STOP, IOTYPE.REQ_LIVE_STOP);
            AddPair(ENUM_COMMAND_DEF.RSP_LIVE_STOP, IOTYPE.RSP_LIVE_STOP);

            AddPair(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, IOTYPE.REQ_TIME_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.RSP_TIME_TAKE_PHOTO, IOTYPE.RSP_TIME_TAKE_PHOTO);

            AddPair(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, IOTYPE.REQ_NOTION_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.RSP_NOTION_TAKE_PHOTO, IOTYPE.RSP_NOTION_TAKE_PHOTO);

            AddPair(ENUM_COMMAND_DEF.REQ_TIME_TAKE_VIDEO, IOTYPE.REQ_TIME_TAKE_VIDEO);
            AddPair(ENUM_COMMAND_DEF.RSP_TIME_TAKE_VIDEO, IOTYPE.RSP_TIME_TAKE_VIDEO);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME, IOTYPE.REQ_SET_RECORDER_DELAY_TIME);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_RECORDER_DELAY_TIME, IOTYPE.RSP_SET_RECORDER_DELAY_TIME);

            AddPair(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, IOTYPE.REQ_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.RSP_TAKE_PHOTO, IOTYPE.RSP_TAKE_PHOTO);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, IOTYPE.REQ_SET_VIDEO_MODE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_VIDEO_MODE, IOTYPE.RSP_SET_VIDEO_MODE);

            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_START, IOTYPE.REQ_RECORD_START);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_START, IOTYPE.RSP_RECORD_START);

            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_STOP, IOTYPE.REQ_RECORD_STOP);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_STOP, IOTYPE.RSP_RECORD_STOP);

            AddPair(ENUM_COMMAND_DEF.REQ_RECORD_TIME, IOTYPE.REQ_RECORD_TIME);
            AddPair(ENUM_COMMAND_DEF.RSP_RECORD_TIME, IOTYPE.RSP_RECORD_TIME);

            AddPair(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD, IOTYPE.REQ_CHECK_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_CHECK_TF_CARD, IOTYPE.RSP_CHECK_TF_CARD);

            AddPair(ENUM_COMMAND_DEF.REQ_GET_BAT_CAPABILITY, IOTYPE.REQ_GET_BAT_CAPABILITY);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_BAT_CAPABILITY, IOTYPE.RSP_GET_BAT_CAPABILITY);

            AddPair(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST, IOTYPE.REQ_GET_FILE_LIST);
            // RSP_GET_FILE_LIST is paired with two raw types, one for each file entry and one for
            // the finish marker.
            AddPair(ENUM_COMMAND_DEF.RSP_GET_FILE_LIST, IOTYPE.RSP_GET_FILE);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_FILE_LIST, IOTYPE.RSP_GETCAMFILE_FINISH);

            AddPair(ENUM_COMMAND_DEF.REQ_DELETE_FILE, IOTYPE.REQ_DELETE_FILE);
            AddPair(ENUM_COMMAND_DEF.RSP_DELETE_FILE, IOTYPE.RSP_DELETE_FILE);

            // File requests have no raw type of their own here and are paired with IOTYPE.MAX.
            AddPair(ENUM_COMMAND_DEF.REQ_REQUEST_FILE, IOTYPE.MAX);
            AddPair(ENUM_COMMAND_DEF.RSP_REQUEST_FILE, IOTYPE.MAX);

            AddPair(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, IOTYPE.REQ_GET_THUMBNAIL);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_THUMBNAIL, IOTYPE.RSP_GET_THUMBNAIL);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, IOTYPE.REQ_SET_WHITE_BALANCE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_WHITE_BALANCE, IOTYPE.RSP_SET_WHITE_BALANCE);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, IOTYPE.REQ_SET_PHOTO_QUALITY);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_PHOTO_QUALITY, IOTYPE.RSP_SET_PHOTO_QUALITY);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_RECORDER_QUALITY, IOTYPE.REQ_SET_RECORDER_QUALITY);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_RECORDER_QUALITY, IOTYPE.RSP_SET_RECORDER_QUALITY);

            AddPair(ENUM_COMMAND_DEF.REQ_SYNC_TIME, IOTYPE.REQ_SYNC_TIME);
            AddPair(ENUM_COMMAND_DEF.RSP_SYNC_TIME, IOTYPE.RSP_SYNC_TIME);

            AddPair(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION, IOTYPE.REQ_FIRMWARE_VERSION);
            AddPair(ENUM_COMMAND_DEF.RSP_FIRMWARE_VERSION, IOTYPE.RSP_FIRMWARE_VERSION);

            AddPair(ENUM_COMMAND_DEF.REQ_FIRMWARE_UPDATE, IOTYPE.REQ_FIRMWARE_UPDATE);
            AddPair(ENUM_COMMAND_DEF.RSP_FIRMWARE_UPDATE, IOTYPE.RSP_FIRMWARE_UPDATE);

            AddPair(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD, IOTYPE.REQ_FORMAT_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_FORMAT_TF_CARD, IOTYPE.RSP_FORMAT_TF_CARD);

            AddPair(ENUM_COMMAND_DEF.REQ_FACTORY_RESET, IOTYPE.REQ_FACTORY_RESET);
            AddPair(ENUM_COMMAND_DEF.RSP_FACTORY_RESET, IOTYPE.RSP_FACTORY_RESET);

            AddPair(ENUM_COMMAND_DEF.REQ_START_VIDEO_STREAM, IOTYPE.REQ_START_VIDEO_STREAM);
            AddPair(ENUM_COMMAND_DEF.RSP_START_VIDEO_STREAM, IOTYPE.RSP_START_VIDEO_STREAM);

            AddPair(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM, IOTYPE.REQ_STOP_VIDEO_STREAM);
            AddPair(ENUM_COMMAND_DEF.RSP_STOP_VIDEO_STREAM, IOTYPE.RSP_STOP_VIDEO_STREAM);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_EXPOSURE, IOTYPE.REQ_SET_EXPOSURE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_EXPOSURE, IOTYPE.RSP_SET_EXPOSURE);


            AddPair(ENUM_COMMAND_DEF.REQ_SET_MUTE, IOTYPE.REQ_SET_MUTE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_MUTE, IOTYPE.RSP_SET_MUTE);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_KEYTONE, IOTYPE.REQ_SET_KEYTONE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_KEYTONE, IOTYPE.RSP_SET_KEYTONE);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_WATERMARK, IOTYPE.REQ_SET_WATERMARK);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_WATERMARK, IOTYPE.RSP_SET_WATERMARK);

            // The white balance pair is added a second time here.
            AddPair(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, IOTYPE.REQ_SET_WHITE_BALANCE);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_WHITE_BALANCE, IOTYPE.RSP_SET_WHITE_BALANCE);

            AddPair(ENUM_COMMAND_DEF.REQ_GET_WIFI_PWD, IOTYPE.REQ_GET_WIFI_PWD);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_WIFI_PWD, IOTYPE.RSP_GET_WIFI_PWD);

            AddPair(ENUM_COMMAND_DEF.REQ_SET_WIFI_PWD, IOTYPE.REQ_SET_WIFI_PWD);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_WIFI_PWD, IOTYPE.RSP_SET_WIFI_PWD);

            // Called after all AddPair calls so the dictionary it fills sees the whole table.
            FillEnumRawDic();
        }


        public override void SetDefaultPortraitOrientation()
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }

        public override void SwitchToSceneEntity()
        {
            SceneManager.LoadScene("AppMain_TQ");
        }


        /// <summary>
        /// Rebuilds the channels on every call. A search is sent only on the first call, or when
        /// noneedfirst forces it; _bFirstInit is cleared so later calls skip the search.
        /// </summary>
        public override void DoFirstSearchDevice(bool noneedfirst = false)
        {
            InitServer();

            UnityEngine.Debug.Log("ResetInitServer");

            if (noneedfirst)
            {
                _bFirstInit = true;
            }

            if (_bFirstInit)
            {
                _bFirstInit = false;
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SEARCH_DEVICE);
            }
        }

        void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
            }
        }

        /// <summary>
        /// Does the same disconnect handling as Update, including the jump status check, but leaves
        /// the switch bar alone.
        /// </summary>
        private void NotifyWifiChange()
        {
            if (_HasDisconnect)
            {
                _HasDisconnect = false;

                if (PISettingDeviceParser.GetJumpStatus() == PISettingDeviceParser.JUMP_STATUS.SHARE_FINISH_NOT_CONNECT_DEVICE)
                    return;

                MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, true);
            }
        }


    }

}
