/*
 * Connects the app's command model to the Jalvator camera. InitMapCmd2Raw links each app command
 * to a camera message type, CreateMsg turns a command into a JSON request through JalvatorMsg, and
 * Send writes it on the command socket. Replies arrive through cmdClient's onMsgReceived, get a
 * raw type in OnCamMessage, and go to ProcessPackage. A successful connect message starts a
 * repeating keepalive, and a lost socket takes the app offline through onCamConnException. The
 * remaining methods forward offline-map calls to the Android activity, and DeviceService wraps a
 * remote service for its video stream controls.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace HardwareInterface.Jalvator
{
    /// <summary>
    /// Dash camera service: JSON commands on the command socket (7878), file bytes on the data
    /// socket (8787), files over HTTP from baseUrl. A reply carries its request's msg_id and is
    /// dispatched as that id plus 1000 (JalvatorType); msg_id 7 is a notification.
    /// </summary>
    public class JalvatorService : RemoteDeviceServiceBase<JalvatorType, string>
    {
        /// <summary>
        /// Both values are read from AppSettings, with a fallback, when the class initializes.
        /// Static initializers run in textual order, so camIP is set before baseUrl's default uses
        /// it.
        /// </summary>
        public static string camIP = AppSettings.Get("jalvator_cam_ip", "192.168.100.1");
        public static string baseUrl = AppSettings.Get("jalvator_base_url", "http://" + camIP);
        /// <summary>
        /// JalvatorMsg.CreateReqMsg writes this value into each request's token field.
        /// </summary>
        public static int sessionToken;
        public static bool isReqFileList;
        public static string DEV_DCIM_DIR = string.Empty;
        public static string DEV_REC_DIR = string.Empty;
        public static string DEV_EVENT_DIR = string.Empty;

        public ABTCPClient_cmd cmdClient = new ABTCPClient_cmd();
        public ABTCPClient_dat datClient = new ABTCPClient_dat();
        /// <summary>
        /// Seconds between keepalives, passed to InvokeRepeating; a change takes effect only at the
        /// next successful connect.
        /// </summary>
        public float keepAliveInterval = 5f;

        public static JalvatorService instance
        {
            // Nothing is cached: each read casts the manager's current remote service, and the
            // cast throws InvalidCastException if that service is of another type.
            get { return (JalvatorService)MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService(); }
        }

        public override string _DeviceManifacture
        {
            get { return "Jalvator"; }
        }

        public override void Init()
        {
            base.Init();
            // Routes every complete reply from the command socket to OnCamMessage, and from there
            // to ProcessPackage.
            cmdClient.onMsgReceived = OnCamMessage;
            // Deinit removes this listener with the same method, so Init/Deinit cycles do not
            // stack handlers.
            CoreFramework.Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
            // Offline map progress, location and speed reach UnityAndroidProxy from the Android side.
            AndroidJavaObject activity = AndroidActivity;
            if (activity != null)
            {
                // Installs the bridge only when an activity is available.
                activity.Call("setUnityAndroidProxy", new UnityAndroidProxy());
            }
        }

        public override void Deinit()
        {
            // Stops the keepalive schedule by name before the sockets close.
            CancelInvoke("SendKeepAlive");
            CoreFramework.Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
            // Close sets each client's closing flag, so their reader threads end without raising
            // the offline error.
            cmdClient.Close();
            datClient.Close();
            base.Deinit();
        }

        /// <summary>
        /// Request pairs give the message type that is sent for an app command; response pairs map
        /// a received raw type back to an app command. FillEnumRawDic runs after every pair has
        /// been added.
        /// </summary>
        protected override void InitMapCmd2Raw()
        {
            // Commands that put nothing on the wire themselves.
            AddPair(ENUM_COMMAND_DEF.REQ_SEARCH_DEVICE, JalvatorType.None);
            AddPair(ENUM_COMMAND_DEF.RSP_SEARCH_DEVICE, JalvatorType.None);
            AddPair(ENUM_COMMAND_DEF.RSP_CONNECT_DEVICE, JalvatorType.None);
            AddPair(ENUM_COMMAND_DEF.REQ_REQUEST_FILE, JalvatorType.None);
            AddPair(ENUM_COMMAND_DEF.RSP_REQUEST_FILE, JalvatorType.None);

            AddPair(ENUM_COMMAND_DEF.REQ_START_SESSION, JalvatorType.REQ_START_SESSION);
            AddPair(ENUM_COMMAND_DEF.RSP_START_SESSION, JalvatorType.RSP_START_SESSION);
            AddPair(ENUM_COMMAND_DEF.REQ_DEVICE_INFO, JalvatorType.REQ_DEVICE_INFO);
            AddPair(ENUM_COMMAND_DEF.RSP_DEVICE_INFO, JalvatorType.RSP_DEVICE_INFO);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_CLIENT_INFO, JalvatorType.REQ_SET_CLIENT_INFO);
            AddPair(ENUM_COMMAND_DEF.RSP_SET_CLIENT_INFO, JalvatorType.RSP_SET_CLIENT_INFO);
            AddPair(ENUM_COMMAND_DEF.REQ_GET_CONFIG, JalvatorType.REQ_GET_All_CURRENT_SETTINGS);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_CONFIG, JalvatorType.RSP_GET_All_CURRENT_SETTINGS);
            // SendKeepAlive's REQ_KEEPALIVE goes out as the app heartbeat message.
            AddPair(ENUM_COMMAND_DEF.REQ_KEEPALIVE, JalvatorType.REQ_APP_HEARTBEAT);
            AddPair(ENUM_COMMAND_DEF.RSP_KEEPALIVE, JalvatorType.RSP_APP_HEARTBEAT);
            AddPair(ENUM_COMMAND_DEF.NOTIFICATION, JalvatorType.NOTIFICATION);

            // The file list is a queue of cd/ls pairs; both replies go to RSP_GET_FILE_LIST.
            AddPair(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST, JalvatorType.REQ_LS);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_FILE_LIST, JalvatorType.RSP_LS);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_FILE_LIST, JalvatorType.RSP_CD);
            AddPair(ENUM_COMMAND_DEF.REQ_DELETE_FILE, JalvatorType.REQ_DEL_FILE);
            AddPair(ENUM_COMMAND_DEF.RSP_DELETE_FILE, JalvatorType.RSP_DEL_FILE);
            AddPair(ENUM_COMMAND_DEF.REQ_FORMAT_TF_CARD, JalvatorType.REQ_FORMAT);
            AddPair(ENUM_COMMAND_DEF.RSP_FORMAT_TF_CARD, JalvatorType.RSP_FORMAT);
            AddPair(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, JalvatorType.REQ_GET_THUMB);
            AddPair(ENUM_COMMAND_DEF.RSP_GET_THUMBNAIL, JalvatorType.RSP_GET_THUMB);
            AddPair(ENUM_COMMAND_DEF.REQ_MEDIA_INFO, JalvatorType.REQ_GET_MEDIAINFO);
            AddPair(ENUM_COMMAND_DEF.RSP_MEDIA_INFO, JalvatorType.RSP_GET_MEDIAINFO);

            AddPair(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, JalvatorType.REQ_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.RSP_TAKE_PHOTO, JalvatorType.RSP_TAKE_PHOTO);
            AddPair(ENUM_COMMAND_DEF.REQ_FIXEDTIME_RECORD_START, JalvatorType.REQ_CAPTURE_VIDEO);
            AddPair(ENUM_COMMAND_DEF.RSP_FIXEDTIME_RECORD_START, JalvatorType.RSP_CAPTURE_VIDEO);
            AddPair(ENUM_COMMAND_DEF.REQ_START_VIDEO_STREAM, JalvatorType.REQ_START_VIDEO_STREAM);
            AddPair(ENUM_COMMAND_DEF.RSP_START_VIDEO_STREAM, JalvatorType.RSP_START_VIDEO_STREAM);
            AddPair(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM, JalvatorType.REQ_STOP_VIDEO_STREAM);
            AddPair(ENUM_COMMAND_DEF.RSP_STOP_VIDEO_STREAM, JalvatorType.RSP_STOP_VIDEO_STREAM);

            // Every single setting is one set-setting message; its reply is RSP_SET_SINGLE_SETTING.
            AddPair(ENUM_COMMAND_DEF.RSP_SET_SINGLE_SETTING, JalvatorType.RSP_SET_SINGLE_SETTING);
            // All seven setting commands share one raw request type, so the reply cannot say which
            // setting changed. RSP_SET_SINGLE_SETTING_CMD relies on its static buffers for the
            // command and value.
            AddPair(ENUM_COMMAND_DEF.REQ_SET_ANTI_FLICKER, JalvatorType.REQ_SET_SINGLE_SETTING);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_AUTO_OFF_SCREEN, JalvatorType.REQ_SET_SINGLE_SETTING);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_DELAY_POWER_OFF, JalvatorType.REQ_SET_SINGLE_SETTING);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_EVENT_RECORD_SENSITIVITY, JalvatorType.REQ_SET_SINGLE_SETTING);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_KEYTONE, JalvatorType.REQ_SET_SINGLE_SETTING);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_MUTE, JalvatorType.REQ_SET_SINGLE_SETTING);
            AddPair(ENUM_COMMAND_DEF.REQ_SET_PARKING_MONITOR, JalvatorType.REQ_SET_SINGLE_SETTING);

            FillEnumRawDic();
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            // CreateReqMsg unboxes rawCmd as a JalvatorType, so it must be a boxed JalvatorType or
            // its underlying integer.
            return JalvatorMsg.CreateReqMsg(rawCmd, inputparams);
        }

        public override void Send(object data)
        {
            Debug.LogFormat("JalvatorService send: {0}", data);
            // The cast requires the string built by CreateMsg. When the socket is down, cmdClient
            // logs the message and drops it.
            cmdClient.Send((string)data);
        }

        void OnCamMessage(string json)
        {
            // Only msg_id is read here; the full JSON text is passed on unchanged.
            int id = JObject.Parse(json)["msg_id"].Value<int>();
            // Example: msg_id 3 becomes (JalvatorType)1003, the reply type for request 3; only the
            // notification id keeps its own value.
            JalvatorType raw = id == (int)JalvatorType.NOTIFICATION ? JalvatorType.NOTIFICATION : (JalvatorType)(id + 1000);
            Debug.LogFormat("JalvatorService receive {0}: {1}", raw, json);
            ProcessPackage(raw, json);
        }

        /// <summary>
        /// Keepalive runs once the device info has reported the connection.
        /// </summary>
        void OnConnectDevice(RSP_CONNECT_DEVICE_CMD msg)
        {
            // Cancelling first stops a second schedule from starting on a repeated success, and
            // stops the current one on failure.
            CancelInvoke("SendKeepAlive");
            if (msg._State == HardwareInterface.RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
            {
                // The first keepalive goes out at once (0 s delay), then one every
                // keepAliveInterval seconds.
                InvokeRepeating("SendKeepAlive", 0f, keepAliveInterval);
            }
        }

        void SendKeepAlive()
        {
            if (cmdClient.Connected)
            {
                // Sent through the manager like any other command, so it is mapped and built the
                // usual way.
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_KEEPALIVE);
            }
        }

        /// <summary>
        /// A camera error code (e.g. -14, no card) is logged; a lost socket (JalvatorType.ERROR)
        /// takes the app offline.
        /// </summary>
        public static void onCamConnException(int code)
        {
            Debug.LogFormat("JalvatorService ---> camera exception: {0}", code);
            // Only the ERROR code queued by ABTCPClient.ReadLoop changes state; any other code is
            // only logged.
            if (code == (int)JalvatorType.ERROR)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false);
                CoreFramework.Simple_Msg.Send<N2C_OfflineError>();
            }
        }

        public override void SwitchToSceneEntity()
        {
            // Loads the scene by name, so it must be included in the build's scene list.
            UnityEngine.SceneManagement.SceneManager.LoadScene("AppMain_Jalvator");
        }

        AndroidJavaObject AndroidActivity
        {
            get
            {
                // Each read looks up UnityPlayer.currentActivity again; only the class handle is
                // disposed here.
                using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    return player.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }
        }

        public void StartDownloadMap(string name, bool isProvince)
        {
            AndroidJavaObject activity = AndroidActivity;
            if (activity != null)
            {
                activity.Call("startDownloadMap", name, isProvince);
            }
        }

        public void RemoveDownloadedMap(string name)
        {
            AndroidJavaObject activity = AndroidActivity;
            if (activity != null)
            {
                activity.Call("removeDownloadedMap", name);
            }
        }

        /// <summary>
        /// The Android side answers a JSON array of {name, size, isProvince}; without it the list is
        /// empty.
        /// </summary>
        public List<MapDataItem> GetAllCitiesAndProvinces()
        {
            List<MapDataItem> list = new List<MapDataItem>();
            AndroidJavaObject activity = AndroidActivity;
            // With no activity, or a null or empty answer, the loop is skipped and an empty list
            // is returned.
            string json = activity != null ? activity.Call<string>("getAllCitiesAndProvinces") : null;
            if (!string.IsNullOrEmpty(json))
            {
                foreach (JToken item in JArray.Parse(json))
                {
                    // size is kept as the string the Android side sent.
                    list.Add(new MapDataItem((string)item["name"], (string)item["size"], (bool)item["isProvince"]));
                }
            }
            return list;
        }
    }

    /// <summary>
    /// The remote service seen through its video stream controls.
    /// </summary>
    public class DeviceService
    {
        readonly RemoteServiceInterface _Service;

        DeviceService(RemoteServiceInterface service)
        {
            _Service = service;
        }

        /// <summary>
        /// Lets a RemoteServiceInterface be assigned straight to a DeviceService; each conversion
        /// creates a new wrapper.
        /// </summary>
        public static implicit operator DeviceService(RemoteServiceInterface service)
        {
            return new DeviceService(service);
        }

        public void StartVideoStream()
        {
            _Service.StartVideoStream();
        }

        public void StopVideoStream()
        {
            _Service.StopVideoStream();
        }
    }

    /// <summary>
    /// Empty subclass that gives this namespace its own type with the base command's behaviour.
    /// </summary>
    public class REQ_STOP_VIDEO_STREAM_CMD : HardwareInterface.REQ_STOP_VIDEO_STREAM_CMD
    {
    }

    public class RSP_STOP_VIDEO_STREAM_CMD : HardwareInterface.RSP_STOP_VIDEO_STREAM_CMD
    {
    }
}
