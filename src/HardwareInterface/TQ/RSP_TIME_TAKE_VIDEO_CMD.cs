/*
 * Runs a timed recording from state that REQ_TIME_TAKE_VIDEO_CMD sets. After the _Sec countdown it
 * starts recording, waits _CountDown seconds, and stops it, calling the base handler with
 * _currentstate at each stage.
 */
using System.Collections;
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class RSP_TIME_TAKE_VIDEO_CMD : global::HardwareInterface.RSP_TIME_TAKE_VIDEO_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            int index = _Index;
            // Index -1 does nothing, and 0 only stores the choice on the device. Any other index
            // also starts the countdown through TimerManager.
            if(index!=-1)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_TIME_TAKE_VIDEO, index);
                if(index!=0)
                {
                    MonoSingleton<TimerManager>.Instance.StartCoroutine(RepeatCall());
                }
            }
        }

        public IEnumerator RepeatCall()
        {
            Debug.LogWarning("RSP_TIME_TAKE_VIDEO_CMD timeout!");
            // Each countdown second reports the start state through the base handler while
            // decrementing the shared _Sec.
            for (; _Sec > 0; --_Sec)
            {
                _currentstate = ENUM_STATE.start;
                base.ProcessRsp(null);
                yield return new WaitForSeconds(1f);
            }
            if(_Sec==0)
            {
                // Reaching exactly 0 switches to countStart and starts recording. A negative
                // starting _Sec skips this block.
                _currentstate = ENUM_STATE.countStart;
                MonoSingleton<HardwareInterfaceManager>.Instance.
                    Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_START);
                base.ProcessRsp(null);
            }
            // Waits one second per _CountDown step and leaves early if _Sec becomes positive
            // again. For example, _CountDown 5 waits five seconds before the stop below.
            for (; _Sec <= 0&&_CountDown!= 0; --_CountDown)
            {
                yield return new WaitForSeconds(1f);
            }
            // REQ_RECORD_STOP is sent only when the count reached zero, so an early exit sends no
            // stop.
            if(_CountDown==0)
            {
                _currentstate = ENUM_STATE.countEnd;
                MonoSingleton<HardwareInterfaceManager>.Instance.
                    Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_STOP);
                base.ProcessRsp(null);
            }
        }
    }
}
