/*
 * Declares the connect (257) and keepalive (258) request and response types. All keep their base
 * behaviour except the keepalive response, which immediately asks the manager for the next
 * keepalive request.
 */
using UnityEngine;

namespace HardwareInterface.Jalvator
{
    /*
    * {
         "msg_id":257,
         "token": 12345678
       }
    */

    public class REQ_CONNECT_DEVICE_CMD : HardwareInterface.REQ_CONNECT_DEVICE_CMD
    {
    }

    /*
    * {
            "msg_id":257,
            "rval": 0,
            "param": "none"
       }
    */
    public class RSP_CONNECT_DEVICE_CMD : HardwareInterface.RSP_CONNECT_DEVICE_CMD
    {
    } 

    /*
     * {
         "msg_id":258,
         "token": 12345678,
         "param": "none"
       }
     */
    public class REQ_CONNECT_KEEPALIVE_CMD : HardwareInterface.REQ_CONNECT_KEEPALIVE_CMD
    {
    }

    /*
     * {
         "msg_id":258,
         "rval": 0
       }
     */
    public class RSP_CONNECT_KEEPALIVE_CMD : HardwareInterface.RSP_CONNECT_KEEPALIVE_CMD
    { 
        public override void ProcessRsp(object data)
        {
            // Each keepalive response starts another keepalive request without checking rval. The
            // exchange therefore keeps repeating for as long as the device answers.
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CONNECT_KEEPALIVE);
        }
    }
}
