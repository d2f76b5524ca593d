/*
 * Subclass whose sealed SendMessage override passes this exact instance to Message.Send typed as
 * this class.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_STOP_VIDEO_STREAM_CMD : HardwareCommandBase
    {
        public RSP_STOP_VIDEO_STREAM_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_STOP_VIDEO_STREAM_CMD>(this);
        }
    }
}
