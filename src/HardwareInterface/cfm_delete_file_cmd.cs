/*
 * Defines delete-file request and response commands; the response's sealed SendMessage sends it
 * without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_DELETE_FILE_CMD:HardwareCommandBase
    {
        public REQ_DELETE_FILE_CMD():base()
        {
        }
    }
    
    public class RSP_DELETE_FILE_CMD:HardwareCommandBase
    {
        public RSP_DELETE_FILE_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
