/*
 * When an IOMsg reply arrives, cancels the delete request's timeout and then lets the base handler
 * run with a null message.
 */
using UnityEngine;
using HardwareInterface;
using CoreFramework;

namespace HardwareInterface.YJ
{
	public class RSP_DELETE_FILE_CMD : HardwareInterface.RSP_DELETE_FILE_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_DELETE_FILE_CMD>();
                base.ProcessRsp(null);
            }
        }

	}
}
