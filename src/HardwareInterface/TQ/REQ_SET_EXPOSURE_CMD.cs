/*
 * Turns the UI exposure value into its device parameter using the main settings page option table.
 * It marks the exposure response successful and runs it at once, then builds the request with that
 * parameter.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_SET_EXPOSURE_CMD : HardwareInterface.REQ_SET_EXPOSURE_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {

            SettingPageConfig.SettingItem item = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(ENUM_COMMAND_DEF.REQ_SET_EXPOSURE);
            // inputparams[0] is the UI value as text, and GetItemByValue maps it to the option's
            // _Param. That parameter replaces all the input parameters passed to the base builder.
            string _Param = item._OptionTable.GetItemByValue(inputparams[0].ToString())._Param;
            RSP_SET_EXPOSURE_CMD Rsp = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SET_EXPOSURE_CMD>();
            Rsp._Success = true;            
            Rsp.ProcessRsp(null);
            return base.CreateMsg(rawCmd, _Param);
        }

    }
}
