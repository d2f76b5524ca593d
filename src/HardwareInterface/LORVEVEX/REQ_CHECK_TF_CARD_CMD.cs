/*
 * Builds the request that asks the connected device for its card capacity. The message is
 * addressed with the session id read from the device's cached config table and carries the fixed
 * value 1 in the set-command layout.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using System.Collections;
    using HardwareInterface;
    using Newtonsoft.Json;

    public class REQ_CHECK_TF_CARD_CMD : HardwareInterface.REQ_CHECK_TF_CARD_CMD
	{
        public REQ_CHECK_TF_CARD_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_CHECK_TF_CARD_CMD");
            Hashtable ht = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG, 0);
            // This is an unboxing cast, so the "sid" entry must hold a boxed int.
            int sid = (int)ht["sid"];

            IOMsg content = new IOMsg(sid, IOTYPE.NAT_CMD_CHECK_TF_CARD, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(1), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());
            return content;
        }
	}
}
