/*
 * Maps the chosen photo-quality option to its device parameter and reports success before the
 * request is built.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_SET_PHOTO_QUALITY_CMD : global::HardwareInterface.REQ_SET_PHOTO_QUALITY_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            //数字->文本
            var settingItem = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY);
            // The first argument's string form is matched against the option values, and that
            // option's _Param is what the base request sends. With no arguments, this line throws.
            var quality = settingItem._OptionTable.GetItemByValue(inputparams[0].ToString())._Param;

            RSP_SET_PHOTO_QUALITY_CMD cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().
                GetCmd<RSP_SET_PHOTO_QUALITY_CMD>();
            cmd._Success = true;
            // _Success is set before ProcessRsp, so the handler runs with the success flag already
            // set.
            cmd.ProcessRsp(null);

            return base.CreateMsg(rawCmd, quality);
        }
    }
}
