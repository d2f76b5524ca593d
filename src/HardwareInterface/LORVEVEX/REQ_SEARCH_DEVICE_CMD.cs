/*
 * Starts a native device search only when the phone is on a Wi-Fi network whose SSID contains the
 * expected model tag. Otherwise it shows a localized prompt whose confirm button opens Wi-Fi
 * selection with auto-connect. It returns null on every path; search results arrive through
 * RSP_SEARCH_DEVICE_CMD.
 */
using System;
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class REQ_SEARCH_DEVICE_CMD : HardwareInterface.REQ_SEARCH_DEVICE_CMD
    {
        public REQ_SEARCH_DEVICE_CMD()
            : base()
        {

        }



        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            string lStrCurSSID = PiMessage.getCurrentSSID();

            // A null or empty SSID, the platform's "<unknown ssid>" placeholder, or an SSID
            // without the model tag all lead to the prompt.
            if (lStrCurSSID.IsNullOrEmpty() || lStrCurSSID.Contains("<unknown ssid>") || !lStrCurSSID.Contains("X720"))
            {
                string lStrUnManul = Singleton<LocalizationConfig>.Instance.GetStringByName("connect_warning_connection_manually");

               
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(lStrUnManul, () =>
                {
                    PISettingDeviceParser.JumpToWifiSelect(PISettingDeviceParser.JUMP_STATUS.AUTO_CONNECT_DEVICE, true);

                }, () =>
                {

                },  -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

                return null;
            }

            int nRetVal = UNJni.UnitySearchDevice();

            // Zero or a negative value means the search thread could not be created; this is only
            // logged.
            if (nRetVal <= 0)
            {
                Debug.Log("Create Search Device Thread Failed!");
            }
            return null;
        }
    }
}
