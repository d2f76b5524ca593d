/*
 * Reacts to the device confirming a photo by dispatching on the capture mode cached in the UI
 * state service. Timer and auto modes are passed at once to their own handlers with a null
 * message. One second later, OnTimeout runs the base handler in plain mode or the
 * continuous-capture handler in that mode, then requests the file list. A null message does
 * nothing and starts no timer.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class RSP_TAKE_PHOTO_CMD : HardwareInterface.RSP_TAKE_PHOTO_CMD
    {
        public RSP_TAKE_PHOTO_CMD()
            : base()
        {

        }


        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_TAKE_PHOTO_CMD");
            IOMsg msg = rawiomsg as IOMsg;

            if (msg != null)
            {
               UIStateCacheServiceBase.ENUM_CAPTURE_MODE type = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode();
               Debug.LogError("ENUM_CAPTURE_MODE: " + type);
               switch (type)
               {
                   // Plain mode waits for the timer; nothing happens here yet.
                   case UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NULL:

                       break;
                   case UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_TIMER:
                       RSP_TIME_TAKE_PHOTO_CMD rsptimetake = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_TIME_TAKE_PHOTO_CMD>();
                       rsptimetake.ProcessRsp(null);
                       break;
                   case UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_AUTO:
                       RSP_AUTO_TAKE_PHOTO_CMD rspauto = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_AUTO_TAKE_PHOTO_CMD>();
                       rspauto.ProcessRsp(null);
                       break;
                   // Continuous mode is also handled only when the timer fires.
                   case UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NOTION:

                       break;
                   default:
                       Debug.LogError("ENUM_CAPTURE_MODE ERROR: " + type);
                       break;
               }
               
               
               // OnTimeout reads the mode again, so a mode change within that second changes which
               // branch runs there.
               MonoSingleton<TimerManager>.Instance.AddTimer<RSP_TAKE_PHOTO_CMD>(1.0f, OnTimeout);
            }
        }

        public void OnTimeout(params object[] arr)
        {

                // In timer mode, for example, the timer handler already ran in ProcessRsp, so this
                // switch does nothing and only the file list is requested.
                UIStateCacheServiceBase.ENUM_CAPTURE_MODE type = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentCaptureMode();
                switch (type)
                {
                    case UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NULL:
                        base.ProcessRsp(null);
                        break;
                    case UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_TIMER:
                        break;
                    case UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_AUTO:
                        break;
                    case UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NOTION:
                        RSP_NOTION_TAKE_PHOTO_CMD rspnotiontake = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_NOTION_TAKE_PHOTO_CMD>();
                        rspnotiontake.ProcessRsp(null);
                        break;
                    default:
                        Debug.LogError("ENUM_CAPTURE_MODE ERROR: " + type);
                        break;
                }



            // Runs for every mode, including unknown ones after they are logged.
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
        }
    }
}
