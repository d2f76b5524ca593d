/*
 * On a card-removal notice, stores zero for total and remain under REQ_CHECK_TF_CARD so that
 * readers see no card at once. It then asks the device for the capacity immediately and again when
 * a timer fires. The base handler always runs with null.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using System.Collections;
    using HardwareInterface;
    using Newtonsoft.Json;

    public class RSP_REMOVE_TF_CARD_CMD : HardwareInterface.RSP_REMOVE_TF_CARD_CMD
	{
        public RSP_REMOVE_TF_CARD_CMD()
            : base()
        {
        }

        public override void ProcessRsp(object rawiomsg)
		{
			IOMsg msg = rawiomsg as IOMsg;

			if (msg != null)
			{
                Hashtable ht = new Hashtable();
                ht["total"] = 0;
                ht["remain"] = 0;
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD, ht, null);

                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
                MonoSingleton<TimerManager>.Instance.AddTimer<RSP_TAKE_PHOTO_CMD>(2, OnTimeout);
            }

			base.ProcessRsp(null);
		}

        /// <summary>
        /// Timer callback. It ignores its arguments and repeats the capacity request.
        /// </summary>
        public void OnTimeout(params object[] arr)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
        }
	}
}
