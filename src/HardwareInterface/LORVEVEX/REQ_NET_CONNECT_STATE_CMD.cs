/*
 * Builds the message that sends a single integer state value to the connected device, addressed
 * with the session id kept in the device's config table. RSP_CONNECT_DEVICE_CMD issues it with the
 * value 1 right after a connection succeeds.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class REQ_NET_CONNECT_STATE_CMD : HardwareInterface.REQ_NET_CONNECT_STATE_CMD
    {
        public REQ_NET_CONNECT_STATE_CMD()
            : base()
        {

        }


        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_NET_CONNECT_STATE_CMD");
            int lIntNami = (int)inputparams[0];
            // 获取配置信息
            System.Collections.Hashtable config = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<System.Collections.Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

            // "sid" is written by the connect-success handler; before that it holds the 0 stored
            // during search.
            int sid = (int)config["sid"];


            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_NET_CONNECT_STATE,
                UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(lIntNami), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());

            return msg;
        }
    }
}
