/*
 * Defines REQ_NOTION_TAKE_PHOTO request and response commands; the response carries _break,
 * _Success, _Count and _Index and sends itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_NOTION_TAKE_PHOTO_CMD:HardwareCommandBase
    {
        public REQ_NOTION_TAKE_PHOTO_CMD():base()
        {
        }
    }

    public class RSP_NOTION_TAKE_PHOTO_CMD:HardwareCommandBase
    {
        public bool _break;
        public bool _Success;
        public int _Count;
        public int _Index;

        public RSP_NOTION_TAKE_PHOTO_CMD():base()
        {

        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
