/*
 * Sets parking monitoring by passing the key "parking_monitor", the caller's value and this
 * instance, whose type name selects the command, to JalvatorSettingSingleCmd.
 */
using HardwareInterface;
using Utils;

namespace HardwareInterface.Jalvator
{
    public class REQ_SET_PARKING_MONITOR_CMD : JalvatorSettingSingleCmd
    {
        public REQ_SET_PARKING_MONITOR_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return base.CreateMsg(rawCmd, "parking_monitor", inputparams[0], this);
        }
    }
}
