/*
 * Sends nothing to the device. Switching to photo mode is handled locally by calling
 * RSP_SET_PHOTO_MODE_CMD.ProcessRsp at once with a null message, and null is returned.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class REQ_SET_PHOTO_MODE_CMD : HardwareInterface.REQ_SET_PHOTO_MODE_CMD
    {
        public REQ_SET_PHOTO_MODE_CMD()
            : base()
        {
        }


        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            RSP_SET_PHOTO_MODE_CMD rsp = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SET_PHOTO_MODE_CMD>();

            rsp.ProcessRsp(null);

            return null;
        }

    }
}
