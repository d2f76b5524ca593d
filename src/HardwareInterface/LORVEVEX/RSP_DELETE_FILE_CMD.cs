/*
 * Handles the delete reply by only checking that it is an IOMsg. The base handler then runs with
 * null, so none of the reply's data reaches it.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using HardwareInterface;

    public class RSP_DELETE_FILE_CMD : HardwareInterface.RSP_DELETE_FILE_CMD
	{
        public RSP_DELETE_FILE_CMD()
            : base()
        {
        }

        public override void ProcessRsp(object rawiomsg)
		{
            Debug.LogError("RSP_DELETE_FILE_CMD");
            IOMsg msg = rawiomsg as IOMsg;

            if (msg != null)
            {
                base.ProcessRsp(null);
            }
		}
	}
}
