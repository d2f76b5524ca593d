using System;
using System.Globalization;
using UnityEngine;
namespace HardwareInterface.TQ
{
    public class REQ_SYNC_TIME_CMD : HardwareInterface.REQ_SYNC_TIME_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            DateTime dt = System.DateTime.Now;
            // Local phone time on a 24-hour clock; Gregorian calendar and ':' separator
            // regardless of the current culture.
            string inputStr = dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return base.CreateMsg(rawCmd, inputStr);
        }
    }
}
