/*
 * Parses the device's card capacity reply and stores total and remain in a table under
 * REQ_CHECK_TF_CARD on the connected device. The base handler then runs with the original message.
 * Replies that are not an IOMsg are ignored, including by the base handler.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using System.Collections;
    using HardwareInterface;
    using Newtonsoft.Json;

    public class RSP_CHECK_TF_CARD_CMD : HardwareInterface.RSP_CHECK_TF_CARD_CMD
	{
        public RSP_CHECK_TF_CARD_CMD()
            : base()
        {
        }

        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                UNIOCtrlDefs.AW_cdr_tf_capacity tf_capacity = new UNIOCtrlDefs.AW_cdr_tf_capacity(msg.getData());
                Hashtable ht = new Hashtable();
                ht["total"] = tf_capacity.total;
                ht["remain"] = tf_capacity.remain;
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD, ht, null);

                base.ProcessRsp(rawiomsg);
            }
        }
	}
}
