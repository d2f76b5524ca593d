/*
 * Defines record-status request and response commands; the response is partial, carries _Success
 * and sends itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_RECORD_STATUS_CMD:HardwareCommandBase
    {
        public REQ_RECORD_STATUS_CMD():base()
        {
        }
    }
    
    public partial class RSP_RECORD_STATUS_CMD:HardwareCommandBase
    {
        public bool _Success;
        public RSP_RECORD_STATUS_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
