/*
 * Handles the record-to-full-disk notice by only casting the message. Nothing is read from the
 * reply, and the base handler is never called.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using HardwareInterface;
    using Newtonsoft.Json;

    public class RSP_RECORD_TO_FULL_DISK_CMD : HardwareInterface.RSP_RECORD_TO_FULL_DISK_CMD
    {
        public RSP_RECORD_TO_FULL_DISK_CMD()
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
