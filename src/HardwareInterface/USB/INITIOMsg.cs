/*
 * Message type for initialisation; its public parameterless constructor lets IOMsg create it by
 * name.
 */
using UnityEngine;

namespace HardwareInterface.USB
{
    /// <summary>
    /// 初始化IO消息
    /// </summary>
    public class INITIOMsg : IOMsg
    {
        public INITIOMsg()
        {
        }
    }
}
