/*
 * Opens the camera link. The search request subscribes success and failure handlers on the command
 * client, then starts coroutines that connect the command client to port 7878 and the data client
 * to port 8787 on the camera IP. It also shows a "connecting" dialog. Only the command client
 * decides the result: either handler unsubscribes both handlers, sets connectSuccess on the cached
 * search response and calls its ProcessRsp. The response sets the manager online or offline. On
 * success it registers a new RawDevice and requests a session; on failure it clears the device and
 * offers a jump to Wi-Fi selection.
 */
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace HardwareInterface.Jalvator {
    public class REQ_SEARCH_DEVICE_CMD : HardwareInterface.REQ_SEARCH_DEVICE_CMD {
        /// <summary>
        /// Filled lazily by searchResp from the remote service's command lookup. The lookup runs
        /// once, and both handlers then reuse the same response object.
        /// </summary>
        RSP_SEARCH_DEVICE_CMD _searchResp;

        /// <summary>
        /// Assumes the remote service is a JalvatorService; the cast throws otherwise.
        /// </summary>
        JalvatorService service { get { return (JalvatorService)MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService(); } }
        ABTCPClient_cmd cmdClient { get { return service.cmdClient; } }
        ABTCPClient_dat datClient { get { return service.datClient; } }
        RSP_SEARCH_DEVICE_CMD searchResp {
            get {
                if (_searchResp == null) {
                    _searchResp = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SEARCH_DEVICE_CMD>();
                }
                return _searchResp;
            }
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams) {
            UnityEngine.Debug.LogFormat("search device createmsg");

            //保证每个client同时只有一个监听
            cmdClient.onConnSuccess -= onCmdClientConnected;
            cmdClient.onConnSuccess += onCmdClientConnected;
            cmdClient.onConnectFailed -= onCamConnFailed;
            cmdClient.onConnectFailed += onCamConnFailed;

            // GetInvocationList is called right after the += above, so the failure delegate has at
            // least one entry here and index 0 exists.
            UnityEngine.Debug.LogFormat("REQ_ConnectDevice CreateMsg：{0}", cmdClient.onConnectFailed.GetInvocationList()[0].Method.Name);

            // Both connections run as concurrent coroutines. CreateMsg returns null, so nothing
            // goes out through the normal send path, and the outcome arrives only through the
            // handlers.
            MonoSingleton<TimerManager>.Instance.StartCoroutine(cmdClient.Connect(JalvatorService.camIP, 7878));
            MonoSingleton<TimerManager>.Instance.StartCoroutine(datClient.Connect(JalvatorService.camIP, 8787));

            // The dialog is closed later, either by the failure branch of RSP_SEARCH_DEVICE_CMD or
            // by the start-session response on the success path.
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(
                Singleton<LocalizationConfig>.Instance.GetStringByName("connect_connecting"),
                null, null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

            return null;
        }

        void onCmdClientConnected() {
            UnityEngine.Debug.LogFormat("searchDevice connected succ");
            // Removing both handlers makes the result one-shot. A later connection event from this
            // client will not rerun ProcessRsp unless CreateMsg subscribes again.
            cmdClient.onConnSuccess -= onCmdClientConnected;
            cmdClient.onConnectFailed -= onCamConnFailed;
            searchResp.connectSuccess = true;
            searchResp.ProcessRsp(null);
        }

        void onCamConnFailed() {
            UnityEngine.Debug.LogFormat("searchDevice camConn Failed");
            cmdClient.onConnSuccess -= onCmdClientConnected;
            cmdClient.onConnectFailed -= onCamConnFailed;
            searchResp.connectSuccess = false;
            searchResp.ProcessRsp(null);
        }
    }

    public class RSP_SEARCH_DEVICE_CMD : HardwareInterface.RSP_SEARCH_DEVICE_CMD {
        /// <summary>
        /// The request's handlers set this just before calling ProcessRsp, and they always pass
        /// null as data. The flag alone carries the outcome.
        /// </summary>
        public bool connectSuccess = false;

        public override void ProcessRsp(object data) {
            UnityEngine.Debug.LogFormat("RSP_SEARCH_DEVICE_CMD ---> 当前是否搜索到设备:[{0}]", connectSuccess);
            MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(connectSuccess);

            if (connectSuccess) {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().SetConnectDevice(new RawDevice());

                // Success continues the handshake chain: start session, then device info, then
                // client info and config.
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_START_SESSION);
            } else {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().SetConnectDevice(null);

                // The "connecting" dialog is closed first, so the manual-connection prompt
                // replaces it rather than stacking on top of it.
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

                //NOTE:请先连接设备的WiFi
                string t = Singleton<LocalizationConfig>.Instance.GetStringByName("connect_warning_connection_manually");

                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(t,
                    () => {
                        // The confirm action jumps to Wi-Fi selection in AUTO_CONNECT_DEVICE mode;
                        // the cancel action does nothing.
                        PISettingDeviceParser.JumpToWifiSelect(PISettingDeviceParser.JUMP_STATUS.AUTO_CONNECT_DEVICE, true);
                    },
                    () => {
                        //Cancel
                    });
            }
        }
    }
}
