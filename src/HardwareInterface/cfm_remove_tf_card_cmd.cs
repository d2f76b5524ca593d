/*
 * Defines TF-card removal request and response commands; the response sends itself through Send,
 * skipping the base class's trace log.
 */
namespace HardwareInterface
{
    public class REQ_REMOVE_TF_CARD_CMD:HardwareCommandBase
    {
        public REQ_REMOVE_TF_CARD_CMD():base()
        {
        }
    }
    
    public class RSP_REMOVE_TF_CARD_CMD:HardwareCommandBase
    {
        public RSP_REMOVE_TF_CARD_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
