/*
 * Defines lost-video-pack request and response commands; the response sends itself through Send
 * without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_LOSTVIDEOPACK_CMD:HardwareCommandBase
    {
        public REQ_LOSTVIDEOPACK_CMD():base()
        {
        }        
    }

    public class RSP_LOSTVIDEOPACK_CMD:HardwareCommandBase
    {
        public RSP_LOSTVIDEOPACK_CMD():base()
        {
            
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
