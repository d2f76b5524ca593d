/*
 * Defines capture-state request and response commands; the response reports _Success and a
 * CAPTURESTATE of PHOTO or VEDIO, and sends itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_CAPTURE_STATE_CMD:HardwareCommandBase
    {
        public REQ_CAPTURE_STATE_CMD():base()
        {
        }
    }

    public class RSP_CAPTURE_STATE_CMD:HardwareCommandBase
    {
        public enum CAPTURESTATE { PHOTO, VEDIO };
        public CAPTURESTATE _State;
        public bool _Success;

        public RSP_CAPTURE_STATE_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
