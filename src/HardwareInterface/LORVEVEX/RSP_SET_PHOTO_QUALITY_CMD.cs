/*
 * On a device reply to a quality change, marks the command successful and runs the base handler
 * with null. A null message is ignored and leaves the state as it was.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class RSP_SET_PHOTO_QUALITY_CMD : HardwareInterface.RSP_SET_PHOTO_QUALITY_CMD
    {
        public RSP_SET_PHOTO_QUALITY_CMD()
            : base()
        {
        }


        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_SET_PHOTO_QUALITY_CMD");
            IOMsg msg = rawiomsg as IOMsg;

            if (msg != null)
            {
                _State = ECONNTECTSTATE.ECS_SUCCESS;

                base.ProcessRsp(null);
            }
        }
    }
}
