/*
 * Defines continuous-capture request and response commands; the response carries _break, _Success
 * and _Count and sends itself via Send without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_CONTINUOUS_CAPTURE_CMD:HardwareCommandBase
    {
        public REQ_CONTINUOUS_CAPTURE_CMD():base()
        {
        }
    }

    public class RSP_CONTINUOUS_CAPTURE_CMD:HardwareCommandBase
    {
        public bool _break;
        public bool _Success;
        public int _Count;

        public RSP_CONTINUOUS_CAPTURE_CMD():base()
        {

        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
