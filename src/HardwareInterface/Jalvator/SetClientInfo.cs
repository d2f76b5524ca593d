/*
 * The client-info request keeps its base behaviour. Its response handler is empty, so the device's
 * reply is dropped.
 */
using UnityEngine;

namespace HardwareInterface.Jalvator
{
    public class REQ_SET_CLIENT_INFO_CMD : HardwareCommandBase { }

    public class RSP_SET_CLIENT_INFO_CMD : HardwareCommandBase
    {
        public override void ProcessRsp(object data)
        {
        }
    }
}
