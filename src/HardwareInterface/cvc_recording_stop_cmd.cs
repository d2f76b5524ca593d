/*
 * Defines record-stop request and response commands; the response carries _Success and sends
 * itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_RECORD_STOP_CMD:HardwareCommandBase
    {
        public REQ_RECORD_STOP_CMD():base()
        {
        }
    }
    
    public class RSP_RECORD_STOP_CMD:HardwareCommandBase
    {
        public bool _Success;
        public RSP_RECORD_STOP_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
