/*
 * Defines set-photo-quality request and response commands; the response carries an ECONNTECTSTATE
 * _State and a _Success flag and sends itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_SET_PHOTO_QUALITY_CMD:HardwareCommandBase
    {
        public REQ_SET_PHOTO_QUALITY_CMD():base()
        {
        }        
    }
    
    public class RSP_SET_PHOTO_QUALITY_CMD:HardwareCommandBase
    {
        public enum ECONNTECTSTATE{NUll,ECS_SUCCESS,ECS_FAILED,ECS_OFF_LINE,ECS_TIMEOUT_RECONNECT_RESP,GET_IQPARAM_RESP };
        public ECONNTECTSTATE _State;
        public bool _Success;
        public RSP_SET_PHOTO_QUALITY_CMD():base()
        {
        }
        
        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
