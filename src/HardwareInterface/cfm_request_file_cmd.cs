/*
 * Defines file-request request and response commands. The response reports a download through
 * _State, _File and _Progress and sends itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_REQUEST_FILE_CMD:HardwareCommandBase
    {
        public REQ_REQUEST_FILE_CMD():base()
        {
        }
    }
    
    public class RSP_REQUEST_FILE_CMD:HardwareCommandBase
    {
        /// <summary>
        /// Declared order fixes the values: TAG_DOWNLOAD_SUCCESS is 0 and TAG_DOWNLOAD_STOP is 7,
        /// so reordering the members changes their underlying numbers.
        /// </summary>
        public enum ENUM_DOWNLOAD_STATE
        {
            TAG_DOWNLOAD_SUCCESS,
            TAG_DOWNLOAD_CANCEL,
            TAG_DOWNLOAD_FAIL,
            TAG_DOWNLOAD_START,
            TAG_DOWNLOAD_PROGRESS,
            TAG_DOWNLOAD_SUCCESS_ALL,
            TAG_DOWNLOAD_WAITING_START,
            TAG_DOWNLOAD_STOP,
        };
        public ENUM_DOWNLOAD_STATE _State;
        public RawFile _File;
        public float _Progress;

        public RSP_REQUEST_FILE_CMD():base()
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
