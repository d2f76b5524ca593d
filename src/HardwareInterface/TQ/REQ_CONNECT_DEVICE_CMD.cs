/*
 * Completes a device connection on the app side. CreateMsg sends nothing to the device and runs
 * the connect response handler at once.
 */
namespace HardwareInterface.TQ
{
    public class REQ_CONNECT_DEVICE_CMD : global::HardwareInterface.REQ_CONNECT_DEVICE_CMD
    {


        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            RSP_CONNECT_DEVICE_CMD cmd = MonoSingleton<HardwareInterfaceManager>.Instance.
                GetRemoteDeviceService().GetCmd<RSP_CONNECT_DEVICE_CMD>();
            // The IOMsg must be non-null, because RSP_CONNECT_DEVICE_CMD ignores null data and
            // only marks success otherwise. Returning null means no request message is built.
            cmd.ProcessRsp(new IOMsg());

            return null;
        }
    }
}
