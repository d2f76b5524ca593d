/*
 * Reports a photo as taken before the request is built. The response handler runs with an empty
 * IOMsg, which sets its success flag, and then the base message is created.
 */
namespace HardwareInterface.TQ
{
    public class REQ_TAKE_PHOTO_CMD : global::HardwareInterface.REQ_TAKE_PHOTO_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            RSP_TAKE_PHOTO_CMD rspcmd = MonoSingleton<HardwareInterfaceManager>.Instance.
                GetRemoteDeviceService().GetCmd<RSP_TAKE_PHOTO_CMD>();
            rspcmd.ProcessRsp(new IOMsg());
            return base.CreateMsg(rawCmd, inputparams);
        }
    }
}
