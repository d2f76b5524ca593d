/*
 * Sets the key tone by passing the key "button_sound", the caller's value and this instance, whose
 * type name selects the command, to JalvatorSettingSingleCmd.
 */
using HardwareInterface;
using Utils;

namespace HardwareInterface.Jalvator
{
    public class REQ_SET_KEYTONE_CMD : JalvatorSettingSingleCmd
    {
        public REQ_SET_KEYTONE_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return base.CreateMsg(rawCmd, "button_sound", inputparams[0], this);
        }
    }
}
