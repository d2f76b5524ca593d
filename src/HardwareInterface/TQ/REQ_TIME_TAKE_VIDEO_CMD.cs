/*
 * Starts a timed recording on the app side. The option index becomes a second count through the
 * time-record setting, both are stored on RSP_TIME_TAKE_VIDEO_CMD, and its handler runs the
 * countdown; no request message is returned.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_TIME_TAKE_VIDEO_CMD : global::HardwareInterface.REQ_TIME_TAKE_VIDEO_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            var settingItem = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByAppCmd(ENUM_APPSETTINGCMD.APPSETTING_SETUP_TIME_RECORD);
            // The first argument must be a boxed int. Unlike the photo variant, _Success is not
            // set here.
            int index = (int)inputparams[0];
            var timeValue = settingItem._OptionTable.GetItemByValue(inputparams[0].ToString())._Param;
            int time = timeValue.ToInt();

            RSP_TIME_TAKE_VIDEO_CMD cmd =
            MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_TIME_TAKE_VIDEO_CMD>();
            cmd._Sec = time;
            cmd._Index = index;
            cmd.ProcessRsp(index);

            return null;
        }
    }
}
