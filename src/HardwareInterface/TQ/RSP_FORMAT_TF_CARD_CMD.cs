/*
 * Handles the TF card format reply. On a first parameter of "FINISH" or "FAULT", it closes the
 * waiting-lock dialog and shows a localized success or failure toast.
 */
namespace HardwareInterface.TQ
{
    public class RSP_FORMAT_TF_CARD_CMD : HardwareInterface.RSP_FORMAT_TF_CARD_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            // A null or non-IOMsg input, or any other first parameter, leaves the waiting dialog
            // open and shows nothing.
            if (iomsg != null)
            {
                if (iomsg.GetParam(0) == "FINISH")
                {
                    MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
                    CoreFramework.UIViewSingleton<PIToastView>.Instance.ShowLocalizedText("setting_device_format_card_Suc");
                }
                else if (iomsg.GetParam(0) == "FAULT")
                {
                    MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
                    CoreFramework.UIViewSingleton<PIToastView>.Instance.ShowLocalizedText("setting_device_format_card_Def");
                }
            }
        }
    }
}
