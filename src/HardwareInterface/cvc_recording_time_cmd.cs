/*
 * Defines record-time request and response commands; the response sends itself without the base
 * trace log.
 */
namespace HardwareInterface
{
    public class REQ_RECORD_TIME_CMD:HardwareCommandBase
    {
        public REQ_RECORD_TIME_CMD():base()
        {

        }
    }
    
    public class RSP_RECORD_TIME_CMD:HardwareCommandBase
    {
        public RSP_RECORD_TIME_CMD():base()
        {

        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
