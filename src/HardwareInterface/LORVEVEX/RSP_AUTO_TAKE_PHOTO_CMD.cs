/*
 * Handles the auto-capture reply. RSP_TAKE_PHOTO_CMD calls it with a null message, which takes the
 * else branch to the base handler. A real message instead shows a localized success toast and
 * closes the ECMV_NONE view without calling the base.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class RSP_AUTO_TAKE_PHOTO_CMD : HardwareInterface.RSP_AUTO_TAKE_PHOTO_CMD
    {
        public RSP_AUTO_TAKE_PHOTO_CMD()
            : base()
        {
        }


        private static bool _AutoSwitch = false;

        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_AUTO_TAKE_PHOTO_CMD");
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                Debug.LogError("GetCurrentCaptureMode: " + MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode());
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            }
            else
            {
                base.ProcessRsp(null);
            }
            
        }
    }
}
