/*
 * Overrides CreateMsg so brightness requests produce no message: it returns null whatever the
 * arguments.
 */
using UnityEngine;

namespace HardwareInterface.RZ
{
    public class REQ_SET_BRIGHTNESS_CMD : HardwareInterface.REQ_SET_BRIGHTNESS_CMD
    {
        public REQ_SET_BRIGHTNESS_CMD()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return null;
        }
    }
}
