/*
 * Defines auto-take-photo request and response commands; the response carries _break, _Success and
 * _Sec and sends itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_AUTO_TAKE_PHOTO_CMD:HardwareCommandBase
    {
        public REQ_AUTO_TAKE_PHOTO_CMD():base()
        {
        }
    }

    public class RSP_AUTO_TAKE_PHOTO_CMD:HardwareCommandBase
    {
        public bool _break;
        public bool _Success;
        public int _Sec;

        public RSP_AUTO_TAKE_PHOTO_CMD():base()
        {

        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
