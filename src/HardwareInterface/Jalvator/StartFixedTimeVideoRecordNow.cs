/*
 * Declares the fixed-time record start (9001) and video stream (515) types. The only custom logic
 * is in the record-start response. It treats rval -14 (no TF card, per the code list) by showing a
 * failure dialog and reporting -14 to onCamConnException. On rval 0 it logs the start time, and
 * any other code is ignored.
 */
using UnityEngine;
using HardwareInterface.Jalvator;
using HardwareInstance.Jalvator;

namespace HardwareInterface.Jalvator
{
    /*
   * {
        "msg_id":9001,
        "token": 12345678,
        "param": "none"
       }
   */
    public class REQ_FIXEDTIME_RECORD_START_CMD : HardwareCommandBase
    {
    }

    /*
     * {
        "msg_id":9001,
        "rval": 0
       }
    COMMON_ERR = -1; //通用错误：通常是底层库操作错误；
    INVALID_PARAM = -3; //非法参数：没有传入参数、或者参数错误；
    INVALID_OPERATION = -4; //非法操作：在非正确状态下，进行了操作，如当系统状态为正在移动时，进行了删除或格式化等操作；
    TIMEOUT = -5; //操作超时；
    NO_SUCH_FILE = -6; //文件不存在，文件路径无效;
         -14: TF卡不存在
    */
    public class RSP_FIXEDTIME_RECORD_START_CMD : HardwareCommandBase
    {

        public RSP_FIXEDTIME_RECORD_START_CMD() { }

        public override void ProcessRsp(object data)
        {
            Response<object>.Load((string)data);
            int rval = Response<object>.instance.rval;
            // Only -14 and 0 are handled; the other listed codes, such as -1 or -6, fall through
            // with no feedback.
            if(rval == -14)
            {
                // The dialog uses a fixed literal string rather than a localization key, and it
                // has no callback.
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show("录像失败", null);
                JalvatorService.onCamConnException(-14);
            }
            else if(rval == 0)
            {
                UnityEngine.Debug.LogFormat("fixedTimeVideo start: {0}", Time.time);
            }
        }
    }


    //{
    //   "msg_id": 515,
    //   "param": 1000
    //}

    public class REQ_START_VIDEO_STREAM_CMD : HardwareInterface.REQ_START_VIDEO_STREAM_CMD
    {
    }

    public class RSP_START_VIDEO_STREAM_CMD : HardwareInterface.RSP_START_VIDEO_STREAM_CMD
    {
    }
}
