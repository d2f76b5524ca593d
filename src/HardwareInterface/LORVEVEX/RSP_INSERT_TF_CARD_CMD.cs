/*
 * On a card-insert notice, requests the card capacity at once and again when a timer fires, so the
 * stored capacity is read twice. The base handler always runs with null, even for replies that are
 * not an IOMsg.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using HardwareInterface;
    using Newtonsoft.Json;

    public class RSP_INSERT_TF_CARD_CMD : HardwareInterface.RSP_INSERT_TF_CARD_CMD
	{
        public RSP_INSERT_TF_CARD_CMD()
            : base()
        {
        }

        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
                MonoSingleton<TimerManager>.Instance.AddTimer<RSP_TAKE_PHOTO_CMD>(2, OnTimeout);
            }

            base.ProcessRsp(null);
        }

        /// <summary>
        /// Timer callback. It ignores its arguments and asks for the capacity again.
        /// </summary>
        public void OnTimeout(params object[] arr)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
        }
	}
}
