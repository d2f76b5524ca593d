/*
 * Defines TF-card insert request and response commands; the response sends itself through Send,
 * skipping the base class's trace log.
 */
namespace HardwareInterface
{
    public class REQ_INSERT_TF_CARD_CMD:HardwareCommandBase
    {
        public REQ_INSERT_TF_CARD_CMD():base()
        {
        }
    }
    
    public class RSP_INSERT_TF_CARD_CMD:HardwareCommandBase
    {
        public RSP_INSERT_TF_CARD_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
