/*
 * Defines take-photo request and response commands; the response carries _Success and sends itself
 * without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_TAKE_PHOTO_CMD:HardwareCommandBase
    {
        public REQ_TAKE_PHOTO_CMD():base()
        {
        }
    }

    public class RSP_TAKE_PHOTO_CMD:HardwareCommandBase
    {
        public bool _Success;

        public RSP_TAKE_PHOTO_CMD():base()
        {
        }        

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
