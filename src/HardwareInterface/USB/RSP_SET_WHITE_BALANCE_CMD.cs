/*
 * Pushes a white-balance index, passed as a boxed int, to the connected device's
 * REQ_SET_WHITE_BALANCE value, then runs the base handling.
 */
namespace HardwareInterface.USB
{
    public class RSP_SET_WHITE_BALANCE_CMD : HardwareInterface.RSP_SET_WHITE_BALANCE_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            int val = (int)rawiomsg;
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, val, null); //会调用到UI
            base.ProcessRsp(null);
        }
    }
}
