/*
 * Pushes a brightness index, passed as a boxed int, to the connected device's REQ_SET_BRIGHTNESS
 * value, then runs the base handling.
 */
namespace HardwareInterface.USB
{
    public class RSP_SET_BRIGHTNESS_CMD : HardwareInterface.RSP_SET_BRIGHTNESS_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            int val = (int)rawiomsg;
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_BRIGHTNESS, val, null); //会调用到UI
            base.ProcessRsp(null);
        }
    }
}
