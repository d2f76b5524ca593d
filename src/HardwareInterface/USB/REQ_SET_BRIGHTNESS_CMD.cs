/*
 * Handles a brightness request locally. It hands the slider index straight to the USB brightness
 * response command, which updates the connected device's value, and returns null instead of a
 * message. It also converts between the 0–100 camera scale and slider indexes.
 */
using UnityEngine;

namespace HardwareInterface.USB
{
    /// <summary>
    /// 设置亮度
    /// </summary>
    public class REQ_SET_BRIGHTNESS_CMD : HardwareInterface.REQ_SET_BRIGHTNESS_CMD
    {
        /// <summary>
        /// Filled from the device config by RSP_GET_CONFIG_CMD.
        /// </summary>
        public static int BrightnessMin; //亮度最小
        public static int BrightnessMax; //亮度最大
        public static int BrightnessDef; //亮度默认值

        /// <summary>
        /// 设置亮度值
        /// </summary>
        /// <param name="rawCmd"></param>
        /// <param name="inputparams"></param>
        /// <returns></returns>
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {            
            var rsp_setBrightness = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<HardwareInterface.USB.RSP_SET_BRIGHTNESS_CMD>();
            if (inputparams.Length > 0)
            {
                // The first parameter must be a boxed int.
                var indexValue = (int)inputparams[0];
                var cameraValue = IndexValue2CameraValue(indexValue);
                rsp_setBrightness.ProcessRsp(indexValue);  //改变sdk的值
            }
            return null;
        }
        public static int SectionLen = 4; //设置 VR 亮度时 的 相机代理  IOTYPE_USER_SET_CONTRAST 滑杆 短的一段

        public static int CameraValue2IndexValue( int cv )
        {
            // Integer division rounds down: 50 gives 200/100 = 2, and 60 also gives 2.
            return cv * SectionLen / 100;
        }

        public static int IndexValue2CameraValue(int iv)
        {
            // Index 2 gives 200/4 = 50, so a round trip from 60 comes back as 50.
            return iv*100/SectionLen;
        }
    }
} 
