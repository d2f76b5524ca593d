/*
 * Receives the device key check reply and performs no action on it.
 */
using UnityEngine;

namespace HardwareInterface.YJ
{
	public class RSP_DEVICE_CHECKKEY_CMD : HardwareInterface.RSP_DEVICE_CHECKKEY_CMD
    {
		public override void ProcessRsp(object rawiomsg)
		{
			IOMsg iomsg = rawiomsg as IOMsg;
			if (iomsg != null)
            {
            }
		}


	}
}
