/*
 * Subclass whose sealed SendMessage override passes this exact instance to Message.Send, typed as
 * this class.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_SLOW_RECORD_VEDIO_SIZE_CMD : HardwareCommandBase
    {
        public RSP_SLOW_RECORD_VEDIO_SIZE_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_SLOW_RECORD_VEDIO_SIZE_CMD>(this);
        }
    }
}
