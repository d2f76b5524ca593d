/*
 * Uses the base live-stop request without any change.
 */
using System.Security.Policy;
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_LIVE_STOP : global::HardwareInterface.REQ_LIVE_STOP
    {
    }
}
