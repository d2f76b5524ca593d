/*
 * Subclass whose sealed SendMessage override passes this exact instance to Message.Send typed as
 * this class.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_SET_RECORDER_BITRATE_CMD : HardwareCommandBase
    {
        public RSP_SET_RECORDER_BITRATE_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_SET_RECORDER_BITRATE_CMD>(this);
        }
    }
}
