/*
 * Handles the device's report that motion-triggered capture has finished, and a null message does
 * nothing. It requests the file list at once. After a two-second timer it closes the ECMV_NONE
 * view, restarts the video stream and runs the base handler.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class RSP_MOTION_TAKE_PHOTO_FINISH_CMD : HardwareInterface.RSP_MOTION_TAKE_PHOTO_FINISH_CMD
    {
        public RSP_MOTION_TAKE_PHOTO_FINISH_CMD()
            : base()
        {
        }


        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_MOTION_TAKE_PHOTO_FINISH_CMD");
            IOMsg msg = rawiomsg as IOMsg;

            if (msg != null)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);

                MonoSingleton<TimerManager>.Instance.AddTimer<RSP_MOTION_TAKE_PHOTO_FINISH_CMD>(2.0f, OnTimeout);
            }
        }

        public void OnTimeout(params object[] arr)
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

            // Stop is requested before start, so the stream is restarted rather than opened while
            // already running.
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM);

            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_START_VIDEO_STREAM);



            base.ProcessRsp(null);

        }



    }
}
