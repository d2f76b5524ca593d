namespace HardwareInterface.TQ
{
    /// <summary>
    /// Reports the recording as stopped before building the request, as REQ_TAKE_PHOTO_CMD does for a photo.
    /// </summary>
    public class REQ_RECORD_STOP_CMD : global::HardwareInterface.REQ_RECORD_STOP_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_RECORD_STOP_CMD>().ProcessRsp(null);
            return base.CreateMsg(rawCmd, inputparams);
        }
    }
}
