/*
 * Runs a timed photo countdown from _Index and _Sec, which REQ_TIME_TAKE_PHOTO_CMD sets; the
 * message argument is ignored.
 */
using System.Collections;
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class RSP_TIME_TAKE_PHOTO_CMD : global::HardwareInterface.RSP_TIME_TAKE_PHOTO_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            int index = _Index;
            // Index -1 does nothing, and 0 only stores the choice on the device. Any other index
            // also starts the countdown through TimerManager.
            if (index != -1)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, index);
                if(index!=0)
                {
                    MonoSingleton<TimerManager>.Instance.StartCoroutine(RepeatCall());
                }
            }
        }

        public IEnumerator RepeatCall()
        {
            Debug.LogWarning("RSP_TIME_TAKE_PHOTO_CMD timeout!");
            // Calls the base handler once a second while decrementing the shared _Sec. For
            // example, _Sec 3 calls it at 3, 2 and 1, then reaches 0 after three seconds.
            for (; _Sec > 0; --_Sec)
            {
                base.ProcessRsp(null);
                yield return new WaitForSeconds(1f);
            }

            // A negative starting _Sec skips both the loop and the shot. The cached timer choice
            // picks the shot: 0 takes a plain photo, and a positive id sends REQ_NOTION_TAKE_PHOTO
            // with that id. A negative id sends no request, but the base handler still runs.
            if (_Sec == 0)
            {
                int id = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetTimeCon();

                if (id == 0)
                {
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO);
                }
                else if (id > 0)
                {
                    MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, id);
                }

                base.ProcessRsp(null);

            }
        }
    }
}
