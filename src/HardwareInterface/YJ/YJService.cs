using UnityEngine;
using CoreFramework;

namespace HardwareInterface.YJ
{
    /// <summary>
    /// Device service for the YJ camera. Each request is YJ.IOMsg text sent over its own TCP
    /// connection to the camera's command port (TNSocket.TCPSend). The reply read back within 2 s is
    /// dispatched by its cmdseq. Files and thumbnails come over HTTP from the file list's baseUrl.
    /// After the first connection a keepalive goes out every 2 s. Its 4 s timer marks the link lost.
    /// </summary>
    public class YJService : RemoteDeviceServiceBase<IOTYPE, IOMsg>
    {
        public TNSocket MsgSocket;

        bool _CheckingKeepAlive = true;

        public override string _DeviceManifacture
        {
            get { return "YJ"; }
        }

        public override void Init()
        {
            if (MsgSocket == null)
            {
                MsgSocket = gameObject.AddComponent<TNSocket>();
            }
            MsgSocket.Init(AppSettings.Get("yj_camera_ip", "192.168.0.1"), 8889);
            MsgSocket.onReceiveData = OnReceiveData;
            Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
            base.Init();
        }

        public override void Deinit()
        {
            Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
            CancelInvoke("SendKeepalive");
            base.Deinit();
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.CreateReqMsg(rawCmd, inputparams);
        }

        public override void Send(object data)
        {
            IOMsg msg = data as IOMsg;
            if (msg != null)
            {
                MsgSocket.TCPSend(msg.Format());
            }
        }

        /// <summary>
        /// Empty data means no reply came before the socket's read timeout.
        /// </summary>
        void OnReceiveData(byte[] data)
        {
            if (data.Length == 0)
            {
                return;
            }
            IOMsg msg = IOMsg.CreateRspMsg(data);
            ProcessPackage(msg.IOType, msg);
        }

        void OnConnectDevice(RSP_CONNECT_DEVICE_CMD msg)
        {
            if (msg._State == RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
            {
                CancelInvoke("SendKeepalive");
                InvokeRepeating("SendKeepalive", 2f, 2f);
            }
        }

        /// <summary>
        /// Skipped while checking is paused.
        /// </summary>
        void SendKeepalive()
        {
            if (_CheckingKeepAlive)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE);
            }
        }

        /// <summary>
        /// Offline stops the keepalives and forgets the device, so the next search's keepalive reply
        /// connects it again.
        /// </summary>
        public override void SetSeriviceWorkingStatus(bool isOffline)
        {
            if (isOffline && IsInvoking("SendKeepalive"))
            {
                CancelInvoke("SendKeepalive");
                MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_CONNECT_KEEPALIVE_CMD>();
                MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, false);
                MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().SetConnectDevice(null);
            }
        }

        public override void SetCheckingSeriviceWorkingStatus(bool isChecking)
        {
            if (!isChecking)
            {
                MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_CONNECT_KEEPALIVE_CMD>();
            }
            _CheckingKeepAlive = isChecking;
        }

        protected override void InitMapCmd2Raw()
        {
            AddPair(ENUM_COMMAND_DEF.REQ_SEARCH_DEVICE, IOTYPE.REQ_SEARCH_DEVICE);
            AddPair(ENUM_COMMAND_DEF.RSP_SEARCH_DEVICE, IOTYPE.RSP_SEARCH_DEVICE);
            AddPair(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE, IOTYPE.REQ_CONNECT_KEEPALIVE);
            AddPair(ENUM_COMMAND_DEF.RSP_CONNECT_KEEPALIVE, IOTYPE.RSP_CONNECT_KEEPALIVE);
            AddPair(ENUM_COMMAND_DEF.REQ_DEVICE_CHECKKEY, IOTYPE.REQ_DEVICE_CHECKKEY);
            AddPair(ENUM_COMMAND_DEF.RSP_DEVICE_CHECKKEY, IOTYPE.RSP_DEVICE_CHECKKEY);
            AddPair(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD, IOTYPE.REQ_CHECK_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_CHECK_TF_CARD, IOTYPE.RSP_CHECK_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD, IOTYPE.REQ_FORMAT_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.RSP_FORMAT_TF_CARD, IOTYPE.RSP_FORMAT_TF_CARD);
            AddPair(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST, IOTYPE.REQ_GET_FILE_LIST);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_FILE_LIST, IOTYPE.RSP_GET_FILE_LIST);
            AddPair(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, IOTYPE.REQ_GET_THUMBNAIL);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_THUMBNAIL, IOTYPE.RSP_GET_THUMBNAIL);
            AddPair(ENUM_COMMAND_DEF.REQ_DELETE_FILE, IOTYPE.REQ_DELETE_FILE);
            AddPair(ENUM_COMMAND_DEF.RSP_DELETE_FILE, IOTYPE.RSP_DELETE_FILE);
            AddPair(ENUM_COMMAND_DEF.REQ_REQUEST_FILE, IOTYPE.REQ_REQUEST_FILE);
            AddPair(ENUM_COMMAND_DEF.RSP_REQUEST_FILE, IOTYPE.RSP_REQUEST_FILE);
            AddPair(ENUM_COMMAND_DEF.RSP_TIME_TAKE_PHOTO, IOTYPE.RSP_TIME_TAKE_PHOTO);
            FillEnumRawDic();
        }
    }
}
