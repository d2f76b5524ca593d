/*
 * Defines take-picture-sound request and response commands; the response sends itself without the
 * base trace log.
 */
namespace HardwareInterface
{
    public class REQ_TAKE_PIC_SOUND_CMD:HardwareCommandBase
    {
        public REQ_TAKE_PIC_SOUND_CMD():base()
        {
        }
    }

    public class RSP_TAKE_PIC_SOUND_CMD:HardwareCommandBase
    {
        public RSP_TAKE_PIC_SOUND_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
