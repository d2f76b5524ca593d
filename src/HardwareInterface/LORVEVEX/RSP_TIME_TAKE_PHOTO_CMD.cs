/*
 * Handles the timed-capture reply. In timer mode RSP_TAKE_PHOTO_CMD calls it with null, which runs
 * the base handler. A real message instead shows a localized success toast and closes the
 * ECMV_NONE view opened by REQ_TIME_TAKE_PHOTO_CMD.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class RSP_TIME_TAKE_PHOTO_CMD : HardwareInterface.RSP_TIME_TAKE_PHOTO_CMD
    {
        public RSP_TIME_TAKE_PHOTO_CMD()
            : base()
        {
        }


        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_TIME_TAKE_PHOTO_CMD");
            IOMsg msg = rawiomsg as IOMsg;

            if (msg != null)
            {
                Debug.LogError("OnTimeTakePhotoRsp: " + MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode());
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
