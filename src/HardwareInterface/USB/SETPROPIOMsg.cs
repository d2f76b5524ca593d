/*
 * Builds property-setting commands. Photo and recording quality requests turn a numeric choice
 * into a resolution string and fill it into the type's remark format; other types use their
 * segment unchanged.
 */
using UnityEngine;

namespace HardwareInterface.USB
{
    /// <summary>
    /// 设置参数IO消息
    /// </summary>
    public class SETPROPIOMsg : IOMsg
    {
        public SETPROPIOMsg()
        {
        }

        protected override string CombineCMD(object cmd, params object[] paras)
        {
            if(ioType == IOTYPE.REQ_SET_PHOTO_QUALITY)
            {
                // The first parameter must be a boxed int; for example, 1 yields "1920x960".
                int param = (int)paras[0];
                string resolution = string.Empty;
                // An index outside the listed cases leaves the resolution empty, so the format
                // receives an empty string.
                switch(param)
                {
                    case 0:
                        resolution = "3008x1504";
                        break;
                    case 1:
                        resolution = "1920x960";
                        break;
                }
                // The whole remark text is used as the format, not the '#' segment, so every
                // segment produces the same command.
                return string.Format(IOTYPE.REQ_SET_PHOTO_QUALITY.GetRemarkInfo(), resolution);
            }
            else if(ioType == IOTYPE.REQ_SET_RECORDER_QUALITY)
            {
                int param = (int)paras[0];
                string resolution = string.Empty;
                // Recording offers four choices, 0 to 3; any other value falls through with an
                // empty resolution.
                switch(param)
                {
                    case 0:
                        resolution = "1920x960";
                        break;
                    case 1:
                        resolution = "1472x736@60";
                        break;
                    case 2:
                        resolution = "1472x736";
                        break;
                    case 3:
                        resolution = "960x480";
                        break;
                }
                return string.Format(IOTYPE.REQ_SET_RECORDER_QUALITY.GetRemarkInfo(), resolution);
            }
            else
            {
                return base.CombineCMD(cmd);
            }
        }
    }
}
