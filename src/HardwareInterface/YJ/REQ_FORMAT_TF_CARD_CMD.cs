/*
 * Pauses service status checking and shows a locking wait dialog before building the format
 * request; the format response handler closes that dialog and resumes checking.
 */
using UnityEngine;
using CoreFramework;

namespace HardwareInterface.YJ
{
	public class REQ_FORMAT_TF_CARD_CMD : HardwareInterface.REQ_FORMAT_TF_CARD_CMD
	{
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
			MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetCheckingSeriviceWorkingStatus(false);

            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName(@"setting_device_format_card"), null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);

            return base.CreateMsg(rawCmd, inputparams);
		}
	}
}
