/*
 * Follows the brightness pattern for white balance, but the slider index starts at 1, so each
 * conversion shifts by one.
 */
using UnityEngine;

namespace HardwareInterface.USB
{
    public class REQ_SET_WHITE_BALANCE_CMD : HardwareInterface.REQ_SET_WHITE_BALANCE_CMD
    {
        /// <summary>
        /// Set by RSP_GET_CONFIG_CMD from the config response.
        /// </summary>
        public static int WhiteBlanceMin; //白平衡最小
        public static int WhiteBlanceMax; //白平衡最大
        public static int WhiteBlanceDef; //白平衡默认值

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            var rsp_setWB = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<HardwareInterface.USB.RSP_SET_WHITE_BALANCE_CMD>();
            if (inputparams.Length > 0)
            {
                var indexValue = (int)inputparams[0];
                rsp_setWB.ProcessRsp(indexValue);
            }
            return null;
        }

        public static int SectionLen = 3; //设置 VR 白平衡时 的 相机代理  IOTYPE_USER_SET_CONTRAST 滑杆 短的一段

        public static int CameraValue2IndexValue(int cv)
        {
            var ret = cv * SectionLen / 100;
            // Makes the index 1-based: camera value 50 gives 150/100 = 1, then 2.
            ret++;
 
            return ret;
        }

        public static int IndexValue2CameraValue(int iv)
        {
            // Undoes the shift: index 2 becomes 1, and then 100/3 = 33.
            iv--;
            return iv * 100 / SectionLen;
        }
    }
}
