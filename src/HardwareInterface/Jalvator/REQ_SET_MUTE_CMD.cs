/*
 * Sets the mute option by passing the key "record_audio", the caller's value and this instance,
 * whose type name selects the command, to JalvatorSettingSingleCmd.
 */
using HardwareInterface;
using Utils;

namespace HardwareInterface.Jalvator
{
    public class REQ_SET_MUTE_CMD : JalvatorSettingSingleCmd
    {
        public REQ_SET_MUTE_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return base.CreateMsg(rawCmd, "record_audio", inputparams[0], this);
        }
    }
}
