/*
 * Maps a key-tone input of "1" or "0" to the device words "off" or "on" and stores the same 1 or 0
 * on the connected device model. It then marks the key-tone response successful, runs it, and
 * builds the request with the word.
 */
namespace HardwareInterface.TQ
{
    public class REQ_SET_KEYTONE_CMD : HardwareInterface.REQ_SET_KEYTONE_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            string inputStr = inputparams[0].ToString();

            // Any input other than "1" or "0" keeps this empty and stores nothing, so the request
            // is built with an empty string.
            string value = string.Empty;

            RSP_SET_KEYTONE_CMD Rsp = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SET_KEYTONE_CMD>();
            Rsp._State = RSP_SET_KEYTONE_CMD.ECONNTECTSTATE.ECS_SUCCESS;

            //更新数据
            if (inputStr == "1")
            {
                value = "off";

                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(this.GetEnumCmdTypeName(), 1);
            }
            if(inputStr == "0")
            {
                value = "on";

                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(this.GetEnumCmdTypeName(), 0);
            }

            Rsp.ProcessRsp(null);

            return base.CreateMsg(rawCmd, value);
        }
    }
}
