/*
 * Handles the start-session response. It stores the integer param as the session token, closes the
 * "connecting" dialog and requests device info, which moves the connection handshake forward.
 */
using UnityEngine;

namespace HardwareInterface.Jalvator
{
    /*
    * {
         "msg_id":256,
         "token": 0
       }
    */
    public class REQ_START_SESSION_CMD : HardwareCommandBase
    {
    }

    /*
        {
            "msg_id" : 256,
            "rval" : 0,
            "param" : 792804253
        }
     */
    public class RSP_START_SESSION_CMD : HardwareCommandBase
    {
        public override void ProcessRsp(object data)
        {
            Response<int>.Load((string)data);
            // Example from the sample reply: param 792804253 becomes JalvatorService.sessionToken
            // 792804253.
            JalvatorService.sessionToken = Response<int>.instance.param;
            UnityEngine.Debug.Log("start session success -> token:" + JalvatorService.sessionToken);

            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_DEVICE_INFO);
        }
    }
}
