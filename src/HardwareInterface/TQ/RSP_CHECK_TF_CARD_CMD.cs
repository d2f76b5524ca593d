/*
 * Parses the TF-card reply into remaining and total space, stores both on the connected device,
 * and warns when the card is missing or full.
 */
namespace HardwareInterface.TQ
{
    public class RSP_CHECK_TF_CARD_CMD : global::HardwareInterface.RSP_CHECK_TF_CARD_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                float remain = -1f;
                float total = -1f;
                // Each parameter is split on 'M'. Remain is the text before the first 'M' of
                // parameter 0; total is the text after the first 'M' of parameter 1. For example,
                // "512MB" splits into "512" and "B", so remain is 512. A parameter 1 with no 'M'
                // throws at data1[1].
                string[] data = msg.GetParam(0).Split('M');
                string[] data1 = msg.GetParam(1).Split('M');
                remain = data[0].ToFloat();
                total = data1[1].ToFloat();
                System.Collections.Hashtable ht = new System.Collections.Hashtable();
                ht["total"] = total;
                ht["remain"] = remain;
                // The raw parameter 0 text is kept as well. The hashtable is stored before the
                // checks, so the device value updates even when a warning follows.
                ht["string"] = msg.GetParam(0);
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD, ht);

                // Convert.ToInt32 rounds the float to the nearest whole number, so 0.4 counts as
                // zero. Both zero shows the insert-card warning; a non-zero total with zero
                // remaining shows the card-full warning; other values show nothing.
                if (System.Convert.ToInt32(ht["total"]) == 0 && System.Convert.ToInt32(ht["remain"]) == 0)
                {
                    MonoSingleton<PIConfirmMessageViewManager>.Instance.
                        Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_card_insert"), () =>
                        {
                        }, null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
                }
                else if (System.Convert.ToInt32(ht["total"]) != 0 && System.Convert.ToInt32(ht["remain"]) == 0)
                {
                    MonoSingleton<PIConfirmMessageViewManager>.Instance.
                        Show(Singleton<LocalizationConfig>.Instance.GetStringByName("capture_warning_card_full"), () =>
                        {
                        }, null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
                }
            }
        }
    }
}
