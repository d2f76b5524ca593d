/*
 * Handles the timed-photo reply: it cancels the request timeout, sets _Success by whether the text
 * contains ok, and reads the delay setting. A recognised delay is stored on the connected device,
 * and a non-zero one starts a countdown coroutine that ends by requesting a photo.
 */
using CoreFramework;
using HardwareInterface;
using System.Collections;
using UnityEngine;

namespace HardwareInterface.YJ
{
    public class RSP_TIME_TAKE_PHOTO_CMD : HardwareInterface.RSP_TIME_TAKE_PHOTO_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;

            if (iomsg != null)
            {
                Debug.LogWarning("RSP_TIME_TAKE_PHOTO_CMD in!");

                MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_TIME_TAKE_PHOTO_CMD>();

                if (iomsg.StrData.Contains("ok"))
                {
                    Debug.LogWarning("RSP_TIME_TAKE_PHOTO_CMD success");
                    _Success = true;
                }
                else
                {
                    Debug.LogWarning("RSP_TIME_TAKE_PHOTO_CMD fail");
                    _Success = false;
                }

                int timeValue = -1;

                // The first match wins, in the order 2s, 5s, 10s, Off; a reply matching none
                // leaves -1 and changes nothing.
                if (iomsg.StrData.Contains("2s"))
                {
                    timeValue = 2;
                }
                else if (iomsg.StrData.Contains("5s"))
                {
                    timeValue = 5;
                }
                else if (iomsg.StrData.Contains("10s"))
                {
                    timeValue = 10;
                }
                else if (iomsg.StrData.Contains("Off"))
                {
                    timeValue = 0;
                }

                Debug.Log("timeValue: " + timeValue);

                if (timeValue != -1)
                {
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, timeValue, null);
                    // Off stores 0 but starts no countdown.
                    if (timeValue != 0)
                    {
                        _Sec = timeValue;

                        MonoSingleton<TimerManager>.Instance.StartCoroutine(RepeatCall());
                    }
                }
            }
        }

        public IEnumerator RepeatCall()
        {
            Debug.LogWarning("RSP_TIME_TAKE_PHOTO_CMD timeout!");
            // 定时回拍照
            while (_Sec > 0)
            {
                // The base handler is called once per second; with a 5 s delay it runs at 5, 4, 3,
                // 2 and 1, and then _Sec is 0.
                base.ProcessRsp(null);
                yield return new WaitForSeconds(1.0f);
                _Sec--;
            }

            // Only an exact zero triggers REQ_TAKE_PHOTO and a final base call.
            if (_Sec == 0)
            {
                
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO);
                base.ProcessRsp(null);
            }
        }
    }
}
