/*
 * Subclass whose sealed SendMessage override passes this instance to Message.Send typed as this
 * class.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_SCREEN_SLEEP_CMD : HardwareCommandBase
    {
        public RSP_SCREEN_SLEEP_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_SCREEN_SLEEP_CMD>(this);
        }
    }
}
