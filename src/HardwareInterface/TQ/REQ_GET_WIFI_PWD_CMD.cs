/*
 * Builds the Wi-Fi password request through the base class, passing the raw command and parameters
 * through unchanged.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_GET_WIFI_PWD_CMD : HardwareInterface.REQ_GET_WIFI_PWD_CMD
    {

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {

            return base.CreateMsg(rawCmd, inputparams);
        }

    }
}
