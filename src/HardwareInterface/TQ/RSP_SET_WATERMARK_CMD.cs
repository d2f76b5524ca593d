/*
 * Overrides the watermark reply handler so it ignores every reply and skips the base handler.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class RSP_SET_WATERMARK_CMD : HardwareInterface.RSP_SET_WATERMARK_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
        }
    }
}
