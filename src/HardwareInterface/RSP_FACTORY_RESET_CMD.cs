/*
 * Subclass whose sealed SendMessage override passes this instance to Message.Send typed as this
 * class.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class RSP_FACTORY_RESET_CMD : HardwareCommandBase
    {
        public RSP_FACTORY_RESET_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_FACTORY_RESET_CMD>(this);
        }
    }
}
