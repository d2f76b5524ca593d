/*
 * Message type for property reads; its public parameterless constructor lets IOMsg create it by
 * name.
 */
using UnityEngine;

namespace HardwareInterface.USB
{
    /// <summary>
    /// 获取参数IO消息
    /// </summary>
    public class GETPROPIOMsg : IOMsg
    {
        public GETPROPIOMsg()
        {
        }
    }
}
