/*
 * Defines get-thumbnail request and response commands. The response holds a listener and a file
 * and sends itself without the base trace log. Its empty virtual Reset is what
 * ResetThumbnailProcess calls.
 */
namespace HardwareInterface
{
    public class REQ_GET_THUMBNAIL_CMD:HardwareCommandBase
    {
        public REQ_GET_THUMBNAIL_CMD():base()
        {
        }
    }
    
    public class RSP_GET_THUMBNAIL_CMD:HardwareCommandBase
    {
        public ThumbnailListener _Listener;
        public RawFile _File;


        public RSP_GET_THUMBNAIL_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }

        public virtual void Reset()
        {

        }
    }
}
