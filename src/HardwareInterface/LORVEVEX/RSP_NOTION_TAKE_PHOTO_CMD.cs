/*
 * Handles the continuous-capture reply. RSP_TAKE_PHOTO_CMD calls it with null one second after a
 * take-photo reply in that mode, which runs the base handler. A real message instead shows a
 * localized success toast and closes the ECMV_NONE view.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class RSP_NOTION_TAKE_PHOTO_CMD : HardwareInterface.RSP_NOTION_TAKE_PHOTO_CMD
    {
        public RSP_NOTION_TAKE_PHOTO_CMD()
            : base()
        {
        }


        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_NOTION_TAKE_PHOTO_CMD");
            IOMsg msg = rawiomsg as IOMsg;

            if (msg != null)
            {
                Debug.LogError("OnContinuousCapture: " + MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode());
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
