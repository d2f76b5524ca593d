/*
 * Gates the device search behind a Wi-Fi link and the TQService connection. With no current SSID
 * it offers a jump to Wi-Fi selection. When TQService.IsConnecting is false, it shows a connecting
 * dialog and calls Reconnect, whose callbacks either close the dialog and send REQ_SEARCH_DEVICE
 * again or show a failure tip. Only when IsConnecting is true is the base message built.
 */
using System.Collections;
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_SEARCH_DEVICE_CMD : global::HardwareInterface.REQ_SEARCH_DEVICE_CMD
    {
        /// <summary>
        /// Static, so all instances share it. The first failed reconnect only closes the dialog,
        /// and each later failure offers the manual Wi-Fi prompt; nothing here sets it back to
        /// true.
        /// </summary>
        private static bool firsttime = true;

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            if (StringExtension.IsNullOrEmpty(PiMessage.getCurrentSSID()))
            {
                string msg = Singleton<LocalizationConfig>.Instance.GetStringByName("connect_warning_connection_manually");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(msg, () =>
                {
                    PISettingDeviceParser.JumpToWifiSelect(PISettingDeviceParser.JUMP_STATUS.AUTO_CONNECT_DEVICE, true);
                }, () =>
                {
                });
                // Returning null here and after Reconnect means no search message is built on
                // those paths.
                return null;
            }
            if (!TQService.Instance.IsConnecting)
            {
                //Connectiing...
                MonoSingleton<PIConfirmMessageViewManager>.Instance.
                    Show(Singleton<LocalizationConfig>.Instance.GetStringByName("connect_connecting"));
                TQService.Instance.Reconnect(OnConnectSuccess, OnConnectFailed);
                return null;
            }
            return base.CreateMsg(rawCmd, inputparams);
        }

        private void OnConnectFailed(string obj)
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.SetTitle(Singleton<LocalizationConfig>.Instance.GetStringByName("connect_connection_failed"));
            // ErrorTip is started through TimerManager.StartCoroutine, so the delay and the
            // follow-up prompt run on that component.
            MonoSingleton<TimerManager>.Instance.StartCoroutine(ErrorTip());
        }

        private void OnConnectSuccess(string obj)
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
            // Re-issues the search request through TQService after a successful reconnect.
            TQService.Instance.CreateMsgAndSend(IOTYPE.REQ_SEARCH_DEVICE);
        }

        /// <summary>
        /// 无法连接提示方法
        /// </summary>
        private IEnumerator ErrorTip()
        {
            // Keeps the failure title visible for one second before the dialog closes.
            yield return new WaitForSeconds(1f);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
            if (firsttime)
            {
                firsttime = false;
            }
            else
            {
                string msg = Singleton<LocalizationConfig>.Instance.GetStringByName("connect_warning_connection_manually");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(msg, () =>
                {
                    PISettingDeviceParser.JumpToWifiSelect(PISettingDeviceParser.JUMP_STATUS.AUTO_CONNECT_DEVICE, true);
                }, () =>
                {
                });
            }
        }

    }
}
