/*
 * Message type for pairing; its public parameterless constructor lets IOMsg create it by name.
 */
using UnityEngine;

namespace HardwareInterface.USB
{
    public class PAIRINGIOMsg : IOMsg
    {
        public PAIRINGIOMsg()
        {
        }
    }
}
