/*
 * Watches each keepalive request with a timer. CreateMsg starts a timer (4f) keyed by the
 * REQ_CONNECT_KEEPALIVE_CMD type, and RSP_CONNECT_KEEPALIVE_CMD cancels it through the same type
 * key when a reply arrives. If the timer is not cancelled first, OnTimeout reports the lost
 * connection.
 */
using CoreFramework;
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_CONNECT_KEEPALIVE_CMD : global::HardwareInterface.REQ_CONNECT_KEEPALIVE_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            MonoSingleton<TimerManager>.Instance.AddTimer<REQ_CONNECT_KEEPALIVE_CMD>(4f, OnTimeout);
            Debug.LogError("REQ_CONNECT_KEEPALIVE_CMD!");
            return base.CreateMsg(rawCmd, inputparams);
        }

        /// <summary>
        /// Runs only when no reply cancelled the timer. It sets the service working status, shows
        /// the connection-lost toast and broadcasts N2C_OfflineError.
        /// </summary>
        private void OnTimeout(params object[] arr)
        {
            Debug.LogError("OnTimeOut:10s");
            MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetSeriviceWorkingStatus(true);
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("connect_warning_connection_lost"));
            Simple_Msg.Send<N2C_OfflineError>();
        }
    }
}
