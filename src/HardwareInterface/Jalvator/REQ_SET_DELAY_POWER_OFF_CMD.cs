/*
 * Sets delayed power-off by passing the key "delay_power_off", the caller's value and this
 * instance, whose type name selects the command, to JalvatorSettingSingleCmd.
 */
using HardwareInterface;
using Utils;

namespace HardwareInterface.Jalvator
{
    public class REQ_SET_DELAY_POWER_OFF_CMD : JalvatorSettingSingleCmd
    {
        public REQ_SET_DELAY_POWER_OFF_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return base.CreateMsg(rawCmd, "delay_power_off", inputparams[0], this);
        }
    }
}
