/*
 * Runs the format-card command. The request schedules a "data processing" warning dialog and
 * builds the base message with the single argument "C". The response closes that dialog and shows
 * a success or failure toast. On success it removes the Remote location from every file the local
 * service lists as Remote. It then passes the raw data on to the base response handling.
 */
using UnityEngine;
using System.Collections;
using HardwareInterface;
using HardwareInterface.Jalvator;

namespace HardwareInstance.Jalvator
{
    public class REQ_FORMAT_TF_CARD_CMD : HardwareInterface.REQ_FORMAT_TF_CARD_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            // The warning is shown from a TimerManager coroutine, so it appears 0.1 seconds after
            // the message is built. Caller-supplied inputparams are not forwarded; the base always
            // receives only "C".
            MonoSingleton<TimerManager>.Instance.StartCoroutine(DelayShow());
            return base.CreateMsg(rawCmd, "C");
        }

        IEnumerator DelayShow()
        {
            yield return new WaitForSeconds(0.1f);
            MonoSingleton<PIConfirmMessageViewManager>.Instance.ShowLocalizedText("main_warning_data_process", null, null, 10f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
        }
    }

    public class RSP_FORMAT_TF_CARD_CMD : HardwareInterface.RSP_FORMAT_TF_CARD_CMD
    {
        public override void ProcessRsp(object data)
        {
            Response<object>.Load((string)data);
            int rval = Response<object>.instance.rval;
            // Only rval 0 counts as success; any other value, including the negative error codes,
            // takes the failure branch.
            bool success = (rval == 0) ? true : false;

            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            if (success)
            {
                CoreFramework.UIViewSingleton<PIToastView>.Instance.ShowLocalizedText("setting_warning_device_format_card_success");
                // Once the card is formatted, the files it held are gone. Every file the local
                // service lists with the Remote flag, of any type, therefore loses that flag.
                var list = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFiles(HardwareInterface.RawFile.LocationFlags.Remote, HardwareInterface.RawFile.FileType.TYPE_ALL);
                list.ForEach((file) => { file.RemoveLocation(HardwareInterface.RawFile.LocationFlags.Remote); });
            }
            else
            {
                CoreFramework.UIViewSingleton<PIToastView>.Instance.ShowLocalizedText("setting_warning_device_format_card_fail");
            }
            base.ProcessRsp(data);
        }
    }
}
