/*
 * Defines format-TF-card request and response commands; the response carries a _Success flag and
 * sends itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_FORMAT_TF_CARD_CMD:HardwareCommandBase
    {
        public REQ_FORMAT_TF_CARD_CMD():base()
        {
        }
    }
    
    public class RSP_FORMAT_TF_CARD_CMD:HardwareCommandBase
    {
        public bool _Success;
        public RSP_FORMAT_TF_CARD_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
