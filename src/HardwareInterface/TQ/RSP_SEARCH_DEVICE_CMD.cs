/*
 * Handles a found device. It records the device with parameter 1, logged as Sid, as its id, then
 * requests time sync, configuration and the file list. It sets the manager online and runs the
 * connect-device handler with success state, so the connection is reported.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class RSP_SEARCH_DEVICE_CMD : global::HardwareInterface.RSP_SEARCH_DEVICE_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            if (rawiomsg != null)
            {
                // The direct cast throws InvalidCastException for a non-null value that is not an
                // IOMsg.
                IOMsg msg = (IOMsg)rawiomsg;
                Debug.LogWarning("WifiName:" + msg.GetParam(0) + "  Sid:" + msg.GetParam(1));
                _State = ESEARCHSTATE.ECS_FIND_DEVICE;
                MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().SetConnectDevice(msg.GetParam(1), string.Empty, string.Empty);

                //请求一些基础操作
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SYNC_TIME);
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);

                //如果发现设备作为设备已经上线，防止多次发送rsp回覆
                MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(true, true);

                //这里告诉界面连接成功了
                RSP_CONNECT_DEVICE_CMD rspcmd = MonoSingleton<HardwareInterfaceManager>.Instance.
                    GetRemoteDeviceService().GetCmd<RSP_CONNECT_DEVICE_CMD>();
                rspcmd._State = RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.ECS_SUCCESS;
                // An empty IOMsg is passed because RSP_CONNECT_DEVICE_CMD ignores null data.
                rspcmd.ProcessRsp(new IOMsg());
            }
            return;
        }

    }
}
