/*
 * Builds the card format request and, before returning it, shows a waiting lock view that the
 * format reply later closes. It uses the session id from the cached config and the set-command
 * layout with value 1.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using System.Collections;
    using HardwareInterface;
    using Newtonsoft.Json;

    public class REQ_FORMAT_TF_CARD_CMD : HardwareInterface.REQ_FORMAT_TF_CARD_CMD
	{
        public REQ_FORMAT_TF_CARD_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_FORMAT_TF_CARD_CMD");
            // The lock stays up until RSP_FORMAT_TF_CARD_CMD handles the device's answer.
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(string.Empty, null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

            Hashtable ht = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG, 0);
            int sid = (int)ht["sid"];

            IOMsg content = new IOMsg(sid, IOTYPE.NAT_CMD_FORMAT_TF_CARD, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(1), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());
            return content;
        }
	}
}
