/*
 * Sets the anti-flicker option by passing the key "flicker", the caller's value and this instance
 * to JalvatorSettingSingleCmd, whose type name selects the command.
 */
using HardwareInterface;
using Utils;

namespace HardwareInterface.Jalvator
{
    public class REQ_SET_ANTI_FLICKER_CMD : JalvatorSettingSingleCmd
    {
        public REQ_SET_ANTI_FLICKER_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return base.CreateMsg(rawCmd, "flicker", inputparams[0], this);
        }
    }
}
