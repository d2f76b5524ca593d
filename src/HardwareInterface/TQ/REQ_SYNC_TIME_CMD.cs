using System;
using UnityEngine;
namespace HardwareInterface.TQ
{
    public class REQ_SYNC_TIME_CMD : HardwareInterface.REQ_SYNC_TIME_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            DateTime dt = System.DateTime.Now;
            // Local phone time on a 24-hour clock; ':' follows the current culture's time
            // separator.
            string inputStr = dt.ToString("yyyy-MM-dd HH:mm:ss");
            return base.CreateMsg(rawCmd, inputStr);
        }
    }
}
