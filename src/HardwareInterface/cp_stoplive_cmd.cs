/*
 * Defines live-stop request and response commands. Their names lack _CMD, so GetName returns them
 * unchanged. The response sends itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_LIVE_STOP:HardwareCommandBase
    {
        public REQ_LIVE_STOP():base()
        {
        }
    }

    public class RSP_LIVE_STOP:HardwareCommandBase
    {
        public RSP_LIVE_STOP():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
