/*
 * Carries a public _Success flag; its sealed SendMessage posts this instance via typed
 * Message.Send.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class RSP_SYNC_TIME_CMD : HardwareCommandBase
    {
        public bool _Success;

        public RSP_SYNC_TIME_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_SYNC_TIME_CMD>(this);
        }
    }
}
