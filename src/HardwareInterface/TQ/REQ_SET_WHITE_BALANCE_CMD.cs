/*
 * Looks up the white-balance option whose UI value matches inputparams[0]. It reports the
 * white-balance response as successful immediately and builds the request with that option's
 * device parameter.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_SET_WHITE_BALANCE_CMD : HardwareInterface.REQ_SET_WHITE_BALANCE_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {

            SettingPageConfig.SettingItem item = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE);


            //传入 enum index
            string _Param = item._OptionTable.GetItemByValue(inputparams[0].ToString())._Param;

            RSP_SET_WHITE_BALANCE_CMD Rsp = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SET_WHITE_BALANCE_CMD>();

            Rsp._Success = true;
            // ProcessRsp gets null because no device reply exists yet at this point.
            Rsp.ProcessRsp(null);
            return base.CreateMsg(rawCmd, _Param);
        }


    }
}
