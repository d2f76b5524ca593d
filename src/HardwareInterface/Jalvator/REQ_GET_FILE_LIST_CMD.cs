/*
 * Starts a camera file-list scan as a chain of queued commands: change to the DCIM folder and list
 * it, then do the same for the event folder and the record folder. Each queued step sets the
 * static state in its after-payload action. RSP_GET_FILE_LIST_CMD reads that state to decide how
 * to parse the reply, and it clears the queue's hold state. The queue and the sender are static,
 * so the response side can add record-subfolder listings to the same chain.
 */
using HardwareInterface;
using Utils;
using System;

namespace HardwareInterface.Jalvator
{
    public class REQ_GET_FILE_LIST_CMD : HardwareInterface.REQ_GET_FILE_LIST_CMD
    {
        /// <summary>
        /// Read by RSP_GET_FILE_LIST_CMD to tell a directory change from a listing. LS_REC_SUB is
        /// set only by that class, for record subfolders.
        /// </summary>
        public static State state = State.CD;
        public enum State
        {
            CD,
            LS_DCIM,
            LS_EVENT,
            LS_REC_SUB,
            LS_REC
        }

        private string lsOption = "-S -D";
        private static CoroutineQueue _coroutineQueue;
        /// <summary>
        /// Created on first use and shared by every instance and by RSP_GET_FILE_LIST_CMD, so all
        /// steps of a scan go through one queue.
        /// </summary>
        public static CoroutineQueue coroutineQueue
        {
            get
            {
                if (_coroutineQueue == null) 
                {
                    _coroutineQueue = new CoroutineQueue(TimerManager.Instance);
                }
                return _coroutineQueue;
            }
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            // No scan starts while a PICaptureCenterController is in the scene. The method returns
            // null either way, because the requests are sent through the queue and not as a built
            // message.
            if (UnityEngine.Object.FindObjectOfType<PICaptureCenterController>() != null)
            {
                return null;
            }
            PIConfirmMessageViewManager.Instance.Show(LocalizationConfig.Instance.GetStringByName("view_warning_share_resource"), null, null, 40f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            // Cleared again by RSP_GET_FILE_LIST_CMD each time a record-subfolder listing arrives.
            JalvatorService.isReqFileList = true;
            SendCmdWithPrePostToDev(null, () =>
            {
                state = State.CD;
                Utils.StartTime();
            }, null, JalvatorType.REQ_CD, JalvatorService.DEV_DCIM_DIR);
            SendCmdWithPrePostToDev(null, () =>
            {
                state = State.LS_DCIM;
            }, null, JalvatorType.REQ_LS, lsOption);

            SendCmdWithPrePostToDev(null, () =>
            {
                state = State.CD;
            }, null, JalvatorType.REQ_CD, JalvatorService.DEV_EVENT_DIR);
            SendCmdWithPrePostToDev(null, () =>
            {
                state = State.LS_EVENT;
            }, null, JalvatorType.REQ_LS, lsOption);
            
            SendCmdWithPrePostToDev(null, () =>
            {
                state = State.CD;
            }, null, JalvatorType.REQ_CD, JalvatorService.DEV_REC_DIR);
            SendCmdWithPrePostToDev(null, () =>
            {
                state = State.LS_REC;
            }, null, JalvatorType.REQ_LS, lsOption);            
            return null;
        }

        /// <summary>
        /// Queues one request under its message-type name. The payload builds and sends the message
        /// when the queue runs it, and pre, afterPayload and post are handed to the queue as given.
        /// </summary>
        public static void SendCmdWithPrePostToDev(Action pre, Action afterPayload, Action post, JalvatorType msgid, params string[] args)
        {
            coroutineQueue.Enqueue(msgid.ToString(), () =>
            {
                JalvatorService.instance.Send(JalvatorMsg.CreateReqMsg(msgid, args));
            },
            pre, afterPayload, post);
        }
    }
}
