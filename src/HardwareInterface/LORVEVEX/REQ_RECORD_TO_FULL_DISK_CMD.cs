/*
 * Passes the raw command and its parameters to IOMsg.SendIntValueCommond and returns whatever that
 * produces as the message to send.
 */
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class REQ_RECORD_TO_FULL_DISK_CMD : HardwareInterface.REQ_RECORD_TO_FULL_DISK_CMD
    {
        public REQ_RECORD_TO_FULL_DISK_CMD()
            : base()
        {
        }


        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
        }
    }
}
