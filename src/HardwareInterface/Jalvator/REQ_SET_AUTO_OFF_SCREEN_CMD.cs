/*
 * Sets automatic screen-off by passing the key "auto_off_screen", the caller's value and this
 * instance, whose type name selects the command, to JalvatorSettingSingleCmd.
 */
using HardwareInterface;
using Utils;

namespace HardwareInterface.Jalvator
{
    public class REQ_SET_AUTO_OFF_SCREEN_CMD : JalvatorSettingSingleCmd
    {
        public REQ_SET_AUTO_OFF_SCREEN_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return base.CreateMsg(rawCmd, "auto_off_screen", inputparams[0], this);
        }
    }
}
