/*
 * Defines get-file-list request and response commands; the response's sealed SendMessage sends it
 * without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_GET_FILE_LIST_CMD:HardwareCommandBase
    {
        public REQ_GET_FILE_LIST_CMD() : base()
        {
            
        }
    }
    
    public class RSP_GET_FILE_LIST_CMD:HardwareCommandBase
    {
        public RSP_GET_FILE_LIST_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
