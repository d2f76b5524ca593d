/*
 * Carries a public _Success flag; its sealed SendMessage posts this instance via Message.Send.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_RTSP_STOP_CMD : HardwareCommandBase
    {
        public bool _Success;

        public RSP_RTSP_STOP_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_RTSP_STOP_CMD>(this);
        }
    }
}
