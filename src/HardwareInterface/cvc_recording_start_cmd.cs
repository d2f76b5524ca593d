/*
 * Defines record-start request and response commands; the response carries an int _Code and sends
 * itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_RECORD_START_CMD:HardwareCommandBase
    {
        public REQ_RECORD_START_CMD():base()
        {
        }
    }
    
    public class RSP_RECORD_START_CMD:HardwareCommandBase
    {
        public int _Code;
        public RSP_RECORD_START_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
