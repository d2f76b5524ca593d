/*
 * Builds no device message: it hands the single argument, cast to RawFile, to the thumbnail
 * response command's queue and returns null.
 */
using UnityEngine;

namespace HardwareInterface.YJ
{
	public class REQ_GET_THUMBNAIL_CMD : HardwareInterface.REQ_GET_THUMBNAIL_CMD
    {
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
			if (inputparams.Length == 1)
			{
                RSP_GET_THUMBNAIL_CMD cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_GET_THUMBNAIL_CMD>();

				RawFile file = inputparams[0] as RawFile;
				cmd.getThumb(file);
			}
			return null;
		}
	}
}
