/*
 * Handles the format reply: a value of 0 counts as success and any other value as failure. It then
 * schedules a timer whose callback requests a fresh file list, closes the waiting lock, and passes
 * the message to the base handler.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using HardwareInterface;
    using Newtonsoft.Json;

    public class RSP_FORMAT_TF_CARD_CMD : HardwareInterface.RSP_FORMAT_TF_CARD_CMD
	{
        public RSP_FORMAT_TF_CARD_CMD()
            : base()
        {
        }

        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_FORMAT_TF_CARD_CMD");
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                UNIOCtrlDefs.AW_cdr_cmd_resp cmd_resp = new UNIOCtrlDefs.AW_cdr_cmd_resp(msg.getData());

                // _Success is set before base.ProcessRsp runs, so the base handler sees this
                // reply's outcome.
                if (cmd_resp.value == 0)
                    _Success = true;
                else
                    _Success = false;

                // When the timer fires, OnTimeout requests the file list again, so the shown list
                // follows the formatted card.
                MonoSingleton<TimerManager>.Instance.AddTimer<HardwareInterface.LORVEVEX.RSP_FORMAT_TF_CARD_CMD>(1, OnTimeout);

                // The confirmed format queued two waiting locks (the row's and the request's); this
                // reply closes the one shown, the device page closes the other.
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);

                base.ProcessRsp(rawiomsg);
            }
        }

        /// <summary>
        /// Timer callback. It ignores its arguments.
        /// </summary>
        public void OnTimeout(params object[] arr)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
        }
	}
}
