/*
 * Looks up the watermark option whose UI value matches inputparams[0]. It reports the watermark
 * response as successful right away, with no device reply, and builds the request with the
 * option's device parameter.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_SET_WATERMARK_CMD : HardwareInterface.REQ_SET_WATERMARK_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {

            SettingPageConfig.SettingItem item = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(ENUM_COMMAND_DEF.REQ_SET_WATERMARK);

            //传入 enum index
            //value to param
            string _Param = item._OptionTable.GetItemByValue(inputparams[0].ToString())._Param;

            RSP_SET_WATERMARK_CMD Rsp = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SET_WATERMARK_CMD>();
            Rsp._Success = true;
            // The response is run with null, before the request message has even been built.
            Rsp.ProcessRsp(null);
            return base.CreateMsg(rawCmd, _Param);
        }
    }
}
