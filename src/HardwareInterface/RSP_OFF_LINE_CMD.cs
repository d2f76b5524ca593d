/*
 * Subclass whose sealed SendMessage override passes this instance to Message.Send typed as this
 * class.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_OFF_LINE_CMD : HardwareCommandBase
    {
        public RSP_OFF_LINE_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_OFF_LINE_CMD>(this);
        }
    }
}
