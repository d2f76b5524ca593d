/*
 * Defines request and response commands for finishing motion photo taking; the response sends
 * itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_MOTION_TAKE_PHOTO_FINISH_CMD:HardwareCommandBase
    {
        public REQ_MOTION_TAKE_PHOTO_FINISH_CMD():base()
        {
        }
    }
    
    public class RSP_MOTION_TAKE_PHOTO_FINISH_CMD:HardwareCommandBase
    {
        public RSP_MOTION_TAKE_PHOTO_FINISH_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
