/*
 * On an IOMsg reply to a format request, closes the locking wait dialog and resumes the service
 * status checking that the format request paused.
 */
using UnityEngine;
using CoreFramework;

namespace HardwareInterface.YJ
{
    public class RSP_FORMAT_TF_CARD_CMD : HardwareInterface.RSP_FORMAT_TF_CARD_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);

                MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetCheckingSeriviceWorkingStatus(true);
            }
        }
    }
}
