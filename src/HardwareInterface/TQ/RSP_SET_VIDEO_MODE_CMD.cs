namespace HardwareInterface.TQ
{
    public class RSP_SET_VIDEO_MODE_CMD : global::HardwareInterface.RSP_SET_VIDEO_MODE_CMD
    {
        /// <summary>
        /// Marks success only when an IOMsg arrives; the base handler then sets video mode on the
        /// device record and notifies the views.
        /// </summary>
        public override void ProcessRsp(object rawiomsg)
        {
            if (rawiomsg is IOMsg)
            {
                _State = ECONNTECTSTATE.ECS_SUCCESS;
                base.ProcessRsp(rawiomsg);
            }
        }
    }
}
