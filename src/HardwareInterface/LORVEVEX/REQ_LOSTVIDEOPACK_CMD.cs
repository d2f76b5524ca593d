/*
 * Passes the raw command and its parameters to IOMsg.SendIntValueCommond and returns whatever that
 * produces as the message to send.
 */
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class REQ_LOSTVIDEOPACK_CMD : HardwareInterface.REQ_LOSTVIDEOPACK_CMD
    {
        public REQ_LOSTVIDEOPACK_CMD()
            : base()
        {
        }


        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
        }
    }
}
