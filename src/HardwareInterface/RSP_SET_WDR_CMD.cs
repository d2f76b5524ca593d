/*
 * Carries a public _Success flag; its sealed SendMessage posts this instance via typed
 * Message.Send.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_SET_WDR_CMD : HardwareCommandBase
    {
        public bool _Success;

        public RSP_SET_WDR_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_SET_WDR_CMD>(this);
        }
    }
}
