/*
 * Overrides the key-tone reply handler with one that does nothing and never calls the base
 * handler.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class RSP_SET_KEYTONE_CMD : HardwareInterface.RSP_SET_KEYTONE_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg ioMsg = rawiomsg as IOMsg;

            if(ioMsg!=null)
            {
            }
            
        }
    }
}
