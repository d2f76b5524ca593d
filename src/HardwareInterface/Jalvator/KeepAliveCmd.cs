/*
 * Tracks device liveness. Each keepalive request starts a 3-second timer. A response with rval 0
 * cancels it, sends a keep-online message, sets the manager online if it was not, and decrements a
 * static counter of missed replies. Each timeout increments that counter; at three it resets the
 * counter, calls SetSeriviceWorkingStatus(true), toasts a lost connection and sends
 * N2C_OfflineError. A separate notification handler turns recording-end events into a media-info
 * request after one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



namespace HardwareInterface.Jalvator
{
    //"{"msg_id":7,"token": 12345678}"
    public class REQ_KEEPALIVE_CMD : HardwareCommandBase
    {
        /// <summary>
        /// Shared by request and response as a net count of timeouts not yet offset by good
        /// responses. Example: timeout, timeout, response gives 1; two more timeouts reach 3 and
        /// trigger offline.
        /// </summary>
        public static int timeoutCounter;

        float TIMEOUT = 3;
        readonly float TIMEOUT_THRESHOLD = 3;

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            // The timer is keyed by the REQ_KEEPALIVE_CMD type, which is the same key the response
            // passes to CancelTimer.
            MonoSingleton<TimerManager>.Instance.AddTimer<REQ_KEEPALIVE_CMD>(TIMEOUT, OnTimeout);
            return base.CreateMsg(rawCmd, inputparams);
        }

        void OnTimeout(params object[] arr)
        {
            timeoutCounter++;
            UnityEngine.Debug.LogFormat("timeoutCounter:{0}", timeoutCounter);

            // The int counter is compared with 3f, so the third net timeout trips the offline
            // path.
            if (timeoutCounter >= TIMEOUT_THRESHOLD)
            {
                // The reset means a new run of three net timeouts is needed before the next
                // offline report.
                timeoutCounter = 0;
                UnityEngine.Debug.Log("timeOut: " + Time.time);
                MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetSeriviceWorkingStatus(true);

                CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("connect_warning_connection_lost"));
                CoreFramework.Simple_Msg.Send<N2C_OfflineError>();
            }
        }
    }

    //{"msg_id":7,"rval": 0, "param":"none"}
    public class RSP_KEEPALIVE_CMD : HardwareCommandBase
    {
        /// <summary>
        /// Sealed, so subclasses cannot change that this response is published as a
        /// RSP_KEEPALIVE_CMD message carrying itself.
        /// </summary>
        protected sealed override void SendMessage()
        {
            CoreFramework.Message.Send<RSP_KEEPALIVE_CMD>(this);
        }

        public override void ProcessRsp(object data)
        {
            Response<object>.Load((string)data);

            if (Response<object>.instance.rval == 0)
            {
                MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_KEEPALIVE_CMD>();

                CoreFramework.Simple_Msg.Send<N2C_KeepOnline>();
                // SetOnline(true, true) runs only on the transition from offline, not on every
                // keepalive.
                if (!MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline()) {
                    MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(true, true);
                }

                // The check keeps the counter from going below zero.
                if (REQ_KEEPALIVE_CMD.timeoutCounter > 0)
                {
                    REQ_KEEPALIVE_CMD.timeoutCounter--;
                    UnityEngine.Debug.LogFormat("timeoutCounter:{0}", REQ_KEEPALIVE_CMD.timeoutCounter);
                }
            }
            else
            {
                // On a non-zero rval the timer is left running, so it can still fire and add a
                // timeout.
                UnityEngine.Debug.LogFormat("RSP_KEEPALIVE_CMD ---> error:{0}", (string)data);
            }
        }
    }

    public class NOTIFICATION_CMD : HardwareCommandBase
    {
        /// <summary>
        /// Both static fields are overwritten by the latest notification: currentVideoUrl in
        /// GetMediaInfo, the type in ProcessRsp.
        /// </summary>
        public static string currentVideoUrl;
        public static SpecialVideoType specialVideoType;

        LocalDeviceServiceBase localService { get { return MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService(); } }

        public override void ProcessRsp(object data)
        {
            Response<string>.Load((string)data);
            string notifyType = Response<string>.instance.type;
            string param = Response<string>.instance.param;

            // Notification types other than these three are ignored.
            if (notifyType == "small_video_end")
            {
                specialVideoType = SpecialVideoType.FixedTime;
                MonoSingleton<TimerManager>.Instance.StartCoroutine(GetMediaInfo(param, specialVideoType));
            }
            else if(notifyType == "event_record_end" || notifyType == "parking_record_end")
            {
                // "event_record_end" maps to Alarm, and "parking_record_end" maps to Monitor.
                specialVideoType = (notifyType == "event_record_end") ? SpecialVideoType.Alarm : SpecialVideoType.Monitor;
                MonoSingleton<TimerManager>.Instance.StartCoroutine(GetMediaInfo(param, specialVideoType));
            }
        }

        IEnumerator GetMediaInfo(string camUrl, SpecialVideoType specialVideoType)
        {
            UnityEngine.Debug.Log("prepare to GetMediaInfo:" + camUrl);
            // The URL is stored before the 1-second wait, while the request itself goes out after
            // it.
            currentVideoUrl = camUrl;

            yield return new WaitForSeconds(1f);
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_MEDIA_INFO, camUrl, specialVideoType);
        }
    }
}
