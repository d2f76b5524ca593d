/*
 * Marks the connection successful and calls the base handler only for non-null data. A null
 * response is ignored, which is why callers pass an empty IOMsg.
 */
using CoreFramework;
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class RSP_CONNECT_DEVICE_CMD : global::HardwareInterface.RSP_CONNECT_DEVICE_CMD
    {
        public override void ProcessRsp(object data)
        {
            if (null != data)
            {
                _State = ECONNTECTSTATE.ECS_SUCCESS;
                Debug.Log("Connect Device Success!");
                base.ProcessRsp(data);
            }
        }
    }
}
