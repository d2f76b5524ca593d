/*
 * Accepts the reply and casts it to IOMsg, but takes no action on it and does not call the base
 * handler.
 */
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class RSP_NET_CONNECT_STATE_CMD : HardwareInterface.RSP_NET_CONNECT_STATE_CMD
    {
        public RSP_NET_CONNECT_STATE_CMD()
            : base()
        {
        }
        
        

        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;

            if (msg != null)
            {
            }
        }
    }
}
