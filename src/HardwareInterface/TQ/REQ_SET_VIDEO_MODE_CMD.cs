namespace HardwareInterface.TQ
{
    /// <summary>
    /// Answers locally like the photo mode setter; TQService sends the request as the camera's
    /// video-mode button bytes.
    /// </summary>
    public class REQ_SET_VIDEO_MODE_CMD : global::HardwareInterface.REQ_SET_VIDEO_MODE_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            RSP_SET_VIDEO_MODE_CMD cmd = MonoSingleton<HardwareInterfaceManager>.Instance.
                GetRemoteDeviceService().GetCmd<RSP_SET_VIDEO_MODE_CMD>();
            cmd.ProcessRsp(IOMsg.CreateRspMsg(IOTYPE.RSP_SET_VIDEO_MODE));
            return base.CreateMsg(rawCmd, inputparams);
        }
    }
}
