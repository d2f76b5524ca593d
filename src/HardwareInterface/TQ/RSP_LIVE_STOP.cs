/*
 * Swallows live-stop replies: ProcessRsp returns without acting for any input and never calls the
 * base handler.
 */
using System.Security.Policy;
using CoreFramework;
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class RSP_LIVE_STOP : global::HardwareInterface.RSP_LIVE_STOP
    {
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                return;
            }
        }
    }
}
