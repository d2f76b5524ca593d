/*
 * Subclass whose sealed SendMessage override passes this exact instance to Message.Send, typed as
 * this class.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_START_NET_RECORD_PREVIEW_CMD : HardwareCommandBase
    {
        public RSP_START_NET_RECORD_PREVIEW_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_START_NET_RECORD_PREVIEW_CMD>(this);
        }
    }
}
