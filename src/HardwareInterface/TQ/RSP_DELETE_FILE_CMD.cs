/*
 * Reports the result of a delete to listeners. Parameter 0 must equal "SUCCESS" exactly, case
 * included, for _Success to be true. Any other text broadcasts a failure, and a non-IOMsg input
 * broadcasts nothing.
 */
using CoreFramework;
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class RSP_DELETE_FILE_CMD : global::HardwareInterface.RSP_DELETE_FILE_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                N_Broadcast_DeleteRemoteFile n2c = new N_Broadcast_DeleteRemoteFile();
                string ss = msg.GetParam(0);
                n2c._Success = ss == "SUCCESS" ? true : false;
                Message.Send<N_Broadcast_DeleteRemoteFile>(n2c);
            }
        }
    }
}
