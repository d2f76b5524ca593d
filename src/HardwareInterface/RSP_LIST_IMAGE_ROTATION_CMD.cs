/*
 * Subclass whose sealed SendMessage override passes this exact instance to Message.Send typed as
 * this class.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_LIST_IMAGE_ROTATION_CMD : HardwareCommandBase
    {
        public RSP_LIST_IMAGE_ROTATION_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_LIST_IMAGE_ROTATION_CMD>(this);
        }
    }
}
