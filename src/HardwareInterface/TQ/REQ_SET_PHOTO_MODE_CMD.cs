/*
 * Switches the connected device to photo mode without waiting for the device. CreateMsg records
 * photo mode 1 and video mode 0 on the cached device and runs the photo-mode response handler with
 * a made-up reply. It then builds the request message directly, skipping base.CreateMsg.
 */
using System.Collections;
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_SET_PHOTO_MODE_CMD : global::HardwareInterface.REQ_SET_PHOTO_MODE_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            RawDevice connectDevice = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice();
            if (connectDevice != null)
            {
                connectDevice.SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 1);
                connectDevice.SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 0);
            }

            RSP_SET_PHOTO_MODE_CMD cmd = MonoSingleton<HardwareInterfaceManager>.Instance.
                GetRemoteDeviceService().GetCmd<RSP_SET_PHOTO_MODE_CMD>();
            // CreateRspMsg gives a non-null IOMsg, which RSP_SET_PHOTO_MODE_CMD needs in order to
            // mark success.
            cmd.ProcessRsp(IOMsg.CreateRspMsg(IOTYPE.RSP_SET_PHOTO_MODE));
            return IOMsg.CreateReqMsg((IOTYPE)rawCmd, inputparams);
        }

        /// <summary>
        /// Waits half a second, then requests the capture state. A caller must start this
        /// coroutine; CreateMsg does not.
        /// </summary>
        public IEnumerator WiteTime()
        {
            yield return new WaitForSeconds(0.5f);
            MonoSingleton<HardwareInterfaceManager>.Instance.
                Req_Command(ENUM_COMMAND_DEF.REQ_CAPTURE_STATE);
        }
    }
}
