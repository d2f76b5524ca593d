/*
 * Message type for keep-alive; its public parameterless constructor lets IOMsg create it by name.
 */
using UnityEngine;

namespace HardwareInterface.USB
{
    /// <summary>
    /// 保活IO消息
    /// </summary>
    public class KEEPALIVEIOMsg : IOMsg
    {
        public KEEPALIVEIOMsg()
        {
        }
    }
}
