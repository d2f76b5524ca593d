/*
 * Handles each keepalive reply: cancels the pending keepalive timeout, broadcasts that the device
 * is still online and sets the manager online if it was not. When no device is recorded as
 * connected yet, the reply is taken as a completed connection.
 */
using UnityEngine;
using System.Collections;
using CoreFramework;
using HardwareInterface;

namespace HardwareInterface.YJ
{
	public class RSP_CONNECT_KEEPALIVE_CMD : HardwareInterface.RSP_CONNECT_KEEPALIVE_CMD
	{
        public override void ProcessRsp(object rawiomsg)
		{
            MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_CONNECT_KEEPALIVE_CMD>();

            Simple_Msg.Send<N2C_KeepOnline>();

			if (!MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
			{
                MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(true, true);
			}

			// First-connection path: it records the device by the current SSID, announces success,
			// requests its config, cancels the search timeout and shows a success title that
			// closes after one second.
			if (MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice() == null)
			{
                MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().SetConnectDevice(PiMessage.getCurrentSSID(), string.Empty, string.Empty);
                Message.Send<RSP_CONNECT_DEVICE_CMD>(new RSP_CONNECT_DEVICE_CMD { _State = RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.ECS_SUCCESS });
				MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

				YJServiceManager.Instance.GetUVAndSave();
                
                // Cancels the search timeout that REQ_SEARCH_DEVICE_CMD registers under this same
                // type key.
                MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_RECORD_START_CMD>();

                string msg = Singleton<LocalizationConfig>.Instance.GetStringByName(@"connect_connection_succeeded");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.SetTitle(msg);
                MonoSingleton<TimerManager>.Instance.StartCoroutine(ErrorTip());
            }
		}

        IEnumerator ErrorTip()
        {
            yield return new WaitForSeconds(1f);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
        }
	}
}
