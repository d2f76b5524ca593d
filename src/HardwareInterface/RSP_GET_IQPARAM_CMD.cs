/*
 * Subclass whose sealed SendMessage override passes this instance to Message.Send typed as this
 * class.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_GET_IQPARAM_CMD : HardwareCommandBase
    {
        public RSP_GET_IQPARAM_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_GET_IQPARAM_CMD>(this);
        }
    }
}
