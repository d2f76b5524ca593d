/*
 * Sets event-record sensitivity by passing the key "event_record_sensitivity", the caller's value
 * and this instance, whose type name selects the command, to JalvatorSettingSingleCmd.
 */
using HardwareInterface;
using Utils;

namespace HardwareInterface.Jalvator
{
    public class REQ_SET_EVENT_RECORD_SENSITIVITY_CMD : JalvatorSettingSingleCmd
    {
        public REQ_SET_EVENT_RECORD_SENSITIVITY_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return base.CreateMsg(rawCmd, "event_record_sensitivity", inputparams[0], this);
        }
    }
}
