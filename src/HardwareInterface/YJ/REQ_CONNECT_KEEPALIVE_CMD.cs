/*
 * Each built keepalive request starts a four-second timer keyed on this type, and the keepalive
 * response handler cancels it under the same key. If no reply arrives first, the timeout marks the
 * service working, shows a connection-lost toast and sends an offline error message.
 */
using UnityEngine;
using System.Net.Sockets;
using CoreFramework;

namespace HardwareInterface.YJ
{
	public class REQ_CONNECT_KEEPALIVE_CMD : HardwareInterface.REQ_CONNECT_KEEPALIVE_CMD
    {
		public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            MonoSingleton<TimerManager>.Instance.AddTimer<REQ_CONNECT_KEEPALIVE_CMD>(4, OnTimeout);
			return base.CreateMsg(rawCmd, inputparams);
		}

        private void OnTimeout(params object[] arr)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetSeriviceWorkingStatus(true);

            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName(@"connect_warning_connection_lost"));
            Simple_Msg.Send<N2C_OfflineError>();
        }
	}
}
