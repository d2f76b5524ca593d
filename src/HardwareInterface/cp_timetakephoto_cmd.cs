/*
 * Defines timed take-photo request and response commands; the response carries _break, _Success,
 * _Sec and _Index and sends itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_TIME_TAKE_PHOTO_CMD:HardwareCommandBase
    {
        public REQ_TIME_TAKE_PHOTO_CMD():base()
        {
        }
    }

    public class RSP_TIME_TAKE_PHOTO_CMD:HardwareCommandBase
    {
        public bool _break;
        public bool _Success;
        public int _Sec;
        public int _Index;
        public RSP_TIME_TAKE_PHOTO_CMD():base()
        {
        }
        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
