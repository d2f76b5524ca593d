/*
 * Carries a public _Success flag and a sealed SendMessage that posts this instance via typed
 * Message.Send.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_SET_BRIGHTNESS_CMD : HardwareCommandBase
    {
        public bool _Success;

        public RSP_SET_BRIGHTNESS_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_SET_BRIGHTNESS_CMD>(this);
        }
    }
}
