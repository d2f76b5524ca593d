/*
 * Carries a public _Success flag and a sealed SendMessage override that posts this instance via
 * typed Message.Send.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_SET_RECORDER_DELAY_TIME_CMD : HardwareCommandBase
    {
        public bool _Success;

        public RSP_SET_RECORDER_DELAY_TIME_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_SET_RECORDER_DELAY_TIME_CMD>(this);
        }
    }
}
