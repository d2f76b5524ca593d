/*
 * Subclass whose sealed SendMessage override passes this instance to Message.Send typed as this
 * class.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_LED_ON_OFF_CMD : HardwareCommandBase
    {
        public RSP_LED_ON_OFF_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_LED_ON_OFF_CMD>(this);
        }
    }
}
