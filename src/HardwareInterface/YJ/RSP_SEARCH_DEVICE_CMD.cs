/*
 * Receives the search reply and does nothing with it.
 */
using UnityEngine;

namespace HardwareInterface.YJ
{
	public class RSP_SEARCH_DEVICE_CMD : HardwareInterface.RSP_SEARCH_DEVICE_CMD
    {
		public override void ProcessRsp(object rawiomsg)
		{

		}

	}
}
