/*
 * Stores the video kind given as the second parameter in a static field, which RSP_MEDIA_INFO_CMD
 * reads to choose between downloading and prompting, then builds the message from the first
 * parameter.
 */
using CoreFramework;
using HardwareInterface;
using Utils;

namespace HardwareInterface.Jalvator
{
    public class REQ_MEDIA_INFO_CMD : HardwareCommandBase
    {
        public REQ_MEDIA_INFO_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            specialVideoType = (SpecialVideoType)inputparams[1];
            return base.CreateMsg(rawCmd, inputparams[0]);
        }

        public static SpecialVideoType specialVideoType;
    }
}
