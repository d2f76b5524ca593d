/*
 * Builds the config request through the base class unchanged. It also provides a timeout handler
 * that logs a warning and feeds a reply holding the bytes of "timeout" into the config response
 * handler, so that handler still runs.
 */
using System.Text;
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_GET_CONFIG_CMD : HardwareInterface.REQ_GET_CONFIG_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return base.CreateMsg(rawCmd, inputparams);
        }

        public void OnTimeout(params object[] arr)
        {
            Debug.LogWarning("RSP_GET_CONFIG_CMD timeout!");
            RSP_GET_CONFIG_CMD CheckRsp = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_GET_CONFIG_CMD>();
            CheckRsp.ProcessRsp(IOMsg.CreateRspMsg(Encoding.Default.GetBytes("timeout")));
            
        }

    }
}
