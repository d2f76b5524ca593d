/*
 * Starts a timed photo on the app side only. The chosen option index is turned into seconds
 * through the time-capture setting and stored on RSP_TIME_TAKE_PHOTO_CMD with the index. The
 * response handler then runs, and null is returned instead of a message.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_TIME_TAKE_PHOTO_CMD : global::HardwareInterface.REQ_TIME_TAKE_PHOTO_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            var settingItem = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByAppCmd(ENUM_APPSETTINGCMD.APPSETTING_SETUP_TIME_CAPTURE);
            // The first argument must be a boxed int, or the unboxing cast throws. For example,
            // index 2 looks up option value "2", and that option's _Param is parsed as the
            // seconds.
            int index = (int)inputparams[0];
            var timeValue = settingItem._OptionTable.GetItemByValue(inputparams[0].ToString())._Param;
            int time = timeValue.ToInt();

            RSP_TIME_TAKE_PHOTO_CMD cmd = MonoSingleton<HardwareInterfaceManager>.Instance.
            GetRemoteDeviceService().GetCmd<RSP_TIME_TAKE_PHOTO_CMD>();
            cmd._Sec = time;
            cmd._Success = true;
            cmd._Index = index;
            cmd.ProcessRsp(index);

            return null;
        }
    }
}
