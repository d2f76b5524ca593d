/*
 * Defines timed take-video request and response commands; the response carries count fields and an
 * ENUM_STATE and sends itself without the base trace log.
 */
namespace HardwareInterface
{
    public class REQ_TIME_TAKE_VIDEO_CMD:HardwareCommandBase
    {
        public REQ_TIME_TAKE_VIDEO_CMD():base()
        {

        }
    }

    public class RSP_TIME_TAKE_VIDEO_CMD:HardwareCommandBase
    {
        public bool _break;
        public bool _Success;
        public int _Sec;
        public int _Index;
        public ENUM_STATE _currentstate;
        /// <summary>
        /// Both counters start at 120 on every new response instance.
        /// </summary>
        public int _CountDown = 120;
        public int _CountValue = 120;

        public enum ENUM_STATE{start,countStart,countEnd,countdown,countIn};
        public RSP_TIME_TAKE_VIDEO_CMD():base()
        {

        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
