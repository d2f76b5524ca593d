/*
 * Defines RTSP-start request and response commands; the response carries an int _Code and sends
 * itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_RTSP_START_CMD:HardwareCommandBase
    {
        public REQ_RTSP_START_CMD():base()
        {
        }
    }
    
    public class RSP_RTSP_START_CMD:HardwareCommandBase
    {
        public RSP_RTSP_START_CMD():base()
        {
        }
        public int _Code;

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
