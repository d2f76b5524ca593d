/*
 * Starts a device connection over the current Wi-Fi network: with no SSID it offers a jump to
 * network selection and stops, otherwise it resets the service, sends a keepalive and shows a
 * connecting dialog. A 2.5-second timer is the failure path, and the keepalive response cancels it
 * on success. On timeout the dialog shows a failure title and closes one second later.
 */
using UnityEngine;
using System.Collections;
using CoreFramework;

namespace HardwareInterface.YJ
{
	public class REQ_SEARCH_DEVICE_CMD : HardwareInterface.REQ_SEARCH_DEVICE_CMD
    {
        /// <summary>
        /// Static, so it is shared by all instances for the life of the process; only the first
        /// timeout skips the manual-connect prompt.
        /// </summary>
        static bool firsttime = true;

		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
            if(PiMessage.getCurrentSSID().IsNullOrEmpty())
            {
                string msg = Singleton<LocalizationConfig>.Instance.GetStringByName(@"connect_warning_connection_manually");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(msg,
                    delegate()
                    {
                        PISettingDeviceParser.JumpToWifiSelect(PISettingDeviceParser.JUMP_STATUS.AUTO_CONNECT_DEVICE, true);
                    },
                    delegate()
                    {
                    });
                return null;
            }

			YJServiceManager.Reset();

            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE);

            // Keyed on REQ_RECORD_START_CMD rather than this class, so any cancel must use that
            // same type.
            MonoSingleton<TimerManager>.Instance.AddTimer<REQ_RECORD_START_CMD>(2.5f, OnTimeout);

			MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName(@"connect_connecting"));

			return null;
		}

        public void OnTimeout(params object[] arr)
        {
            UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName(@"connect_connection_failed"));
            MonoSingleton<PIConfirmMessageViewManager>.Instance.SetTitle(Singleton<LocalizationConfig>.Instance.GetStringByName(@"connect_connection_failed"));
            MonoSingleton<TimerManager>.Instance.StartCoroutine(ErrorTip());
        }

        IEnumerator ErrorTip()
        {
            yield return new WaitForSeconds(1f);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
            // The first failure only closes the dialog; each later one offers a jump to Wi-Fi
            // selection.
            if(firsttime)
            {
                firsttime = false;
            }
            else
            {
                string msg = Singleton<LocalizationConfig>.Instance.GetStringByName(@"connect_warning_connection_manually");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(msg,
                    delegate ()
                    {
                        PISettingDeviceParser.JumpToWifiSelect(PISettingDeviceParser.JUMP_STATUS.AUTO_CONNECT_DEVICE, true);
                    },
                    delegate ()
                    {
                    });
            }
        }




	}
}
