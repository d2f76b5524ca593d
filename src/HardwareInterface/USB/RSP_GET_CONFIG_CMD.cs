/*
 * Reads the camera config as JSON and stores the brightness and white-balance minimum, maximum and
 * default in the static fields of the USB request commands, then runs the base handling.
 */
using UnityEngine;
using System.Collections;

namespace HardwareInterface.USB
{
    /// <summary>
    /// 获取摄像头配置  拍照参数  SDK更新id
    /// </summary>
    public class RSP_GET_CONFIG_CMD : HardwareInterface.RSP_GET_CONFIG_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            var strdata = rawiomsg as string;
             // The raw message must be a string holding a JSON object.
             var data = MiniJSON.jsonDecode(strdata) as Hashtable;


            // A missing key returns null from the Hashtable, which Convert.ToInt32 turns into 0.
            REQ_SET_BRIGHTNESS_CMD.BrightnessMin = System.Convert.ToInt32(data["BrightnessMin"]);
            REQ_SET_BRIGHTNESS_CMD.BrightnessMax = System.Convert.ToInt32(data["BrightnessMax"]);
            REQ_SET_BRIGHTNESS_CMD.BrightnessDef = System.Convert.ToInt32(data["BrightnessDef"]);

            REQ_SET_WHITE_BALANCE_CMD.WhiteBlanceMin = System.Convert.ToInt32(data["WhiteBlanceMin"]);
            REQ_SET_WHITE_BALANCE_CMD.WhiteBlanceMax = System.Convert.ToInt32(data["WhiteBlanceMax"]);
            REQ_SET_WHITE_BALANCE_CMD.WhiteBlanceDef = System.Convert.ToInt32(data["WhiteBlanceDef"]);

            base.ProcessRsp(null);
        }
    }
} 
