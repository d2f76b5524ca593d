/*
 * Overrides CreateMsg to return null for any input, so white-balance requests build no message
 * here.
 */
using UnityEngine;

namespace HardwareInterface.RZ
{
    public class REQ_SET_WHITE_BALANCE_CMD : HardwareInterface.REQ_SET_WHITE_BALANCE_CMD
    {
        public REQ_SET_WHITE_BALANCE_CMD()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return null;
        }
    }
}
