/*
 * Deletes one file on the device through a static CoroutineQueue that all instances share. The
 * request starts a 6-second timeout timer and strips the service base URL from the file's URL to
 * get the device path. It then enqueues the send, with a post action that removes the Remote
 * location from the file. The response clears the queue's hold state, cancels the timer and
 * broadcasts whether rval was 0. If the timer fires first, OnTimeout toasts a failure and
 * broadcasts a failed delete.
 */
using System;
using UnityEngine;
using HardwareInterface.Jalvator;

namespace HardwareInterface.Jalvator
{
    public class REQ_DELETE_FILE_CMD : HardwareInterface.REQ_DELETE_FILE_CMD
    {
        public static RawFile currFile;

        /// <summary>
        /// Created on first use against the TimerManager and shared by every caller of
        /// SendCmdWithPrePostToDev. Device commands sent this way therefore go through one queue.
        /// </summary>
        static global::Utils.CoroutineQueue _coroutineQueue;
        public static global::Utils.CoroutineQueue coroutineQueue {
            get {
                if (_coroutineQueue == null) {
                    _coroutineQueue = new global::Utils.CoroutineQueue(MonoSingleton<TimerManager>.Instance);
                }
                return _coroutineQueue;
            }
        }

        LocalDeviceServiceBase localService { get { return MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService(); } }

        /// <summary>
        /// The send itself is wrapped in an action and enqueued, tagged with the message id name.
        /// It runs when the queue reaches it, not at call time, and the queue decides when pre,
        /// afterPayload and post run.
        /// </summary>
        public static void SendCmdWithPrePostToDev(Action pre, Action afterPayload, Action post, JalvatorType msgid, params string[] args) {
            coroutineQueue.Enqueue(msgid.ToString(), () => {
                JalvatorService.instance.Send(JalvatorMsg.CreateReqMsg(msgid, args));
            },
                    pre, afterPayload, post);
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams) {
            // Only exactly one parameter is handled; with any other count nothing is enqueued and
            // the method returns null.
            if (inputparams.Length == 1) {
                RawFile file = inputparams[0] as RawFile;
                string trimFileName = string.Empty;
                // If the argument is not a RawFile, no timer is started and trimFileName stays
                // empty.
                if (file != null) {
                    //timer
                    MonoSingleton<TimerManager>.Instance.AddTimer<REQ_DELETE_FILE_CMD>(6, OnTimeout);

                    // Example: if baseUrl is 10 characters long and the url is baseUrl followed by
                    // "DCIM/a.mp4", the result is "DCIM/a.mp4".
                    trimFileName = file.getUrl().Substring(JalvatorService.baseUrl.Length);
                }

                SendCmdWithPrePostToDev(
                    null,
                    null,
                    () => {
                        UnityEngine.Debug.LogFormat("remoteFile delete callbac kname:{0} checknull:{1} timeStamp:{2}", file.getName(), localService.GetFile(file.getName()).IsNull(), Time.time);
                        file.RemoveLocation(RawFile.LocationFlags.Remote);
                    },
                    (JalvatorType)rawCmd,
                    trimFileName);
            }
            return null;
        }

        /// <summary>
        /// Fires if the response has not cancelled the REQ_DELETE_FILE_CMD timer within 6 seconds.
        /// </summary>
        public void OnTimeout(params object[] arr) {
            CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("delete_failed"));

            CoreFramework.Message.Send<N_Broadcast_DeleteRemoteFile>(new N_Broadcast_DeleteRemoteFile {
                _Success = false
            });
        }
    }

    public class RSP_DELETE_FILE_CMD : HardwareInterface.RSP_DELETE_FILE_CMD
    {
        public override void ProcessRsp(object data)
        {
            Response<object>.Load((string)data);
            int rval = Response<object>.instance.rval;

            // Clearing the hold state lets the shared queue move on to its next command.
            REQ_DELETE_FILE_CMD.coroutineQueue.ClearHoldState();

            // Cancelling the timer keeps OnTimeout from later sending a second, failed broadcast
            // for a delete that has already been answered.
            MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_DELETE_FILE_CMD>();

            // The base handling receives null, not the raw response string.
            base.ProcessRsp(null);

            CoreFramework.Message.Send<N_Broadcast_DeleteRemoteFile>(new N_Broadcast_DeleteRemoteFile() { _Success = (rval == 0) ? true : false });
        }
    }
}
