/*
 * Passes the battery-capacity request straight to the base message builder, with the raw command
 * and parameters unchanged.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_GET_BAT_CAPABILITY_CMD : HardwareInterface.REQ_GET_BAT_CAPABILITY_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return base.CreateMsg(rawCmd, inputparams);
        }
    }
}
