/*
 * Converts the UI mute value to its device parameter through the settings option table and records
 * the mute state on the connected device. It then marks the mute response successful, runs it, and
 * builds the request with that parameter.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_SET_MUTE_CMD : HardwareInterface.REQ_SET_MUTE_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {

            SettingPageConfig.SettingItem item = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(ENUM_COMMAND_DEF.REQ_SET_MUTE);

            string _Param = item._OptionTable.GetItemByValue(inputparams[0].ToString())._Param;

            //修改状态
            RSP_SET_MUTE_CMD Rsp = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SET_MUTE_CMD>();
            Rsp._State = RSP_SET_MUTE_CMD.ECONNTECTSTATE.ECS_SUCCESS;
            //更新数据
            if (_Param == "OFF")
            {
                // A parameter of "OFF" is stored as 1 and "ON" as 0. Any other parameter leaves
                // the stored mute value untouched, although the response is still reported as
                // successful.
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(this.GetEnumCmdTypeName(), 1);
            }
            if (_Param == "ON")
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(this.GetEnumCmdTypeName(), 0);
            }
            Rsp._Success = true;
            Rsp.ProcessRsp(null);
            return base.CreateMsg(rawCmd, _Param);
        }

    }
}
