/*
 * Keeps the shared TF-card check request unchanged: CreateMsg hands its arguments straight to the
 * base class.
 */
namespace HardwareInterface.TQ
{
    public class REQ_CHECK_TF_CARD_CMD : global::HardwareInterface.REQ_CHECK_TF_CARD_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return base.CreateMsg(rawCmd, inputparams);
        }
    }
}
