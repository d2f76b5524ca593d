/*
 * Serves thumbnail requests on the app side. With exactly one argument, it hands that argument,
 * cast to RawFile, to RSP_GET_THUMBNAIL_CMD.getThumb; it always returns null.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_GET_THUMBNAIL_CMD : global::HardwareInterface.REQ_GET_THUMBNAIL_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            if (inputparams.Length == 1)
            {
                RSP_GET_THUMBNAIL_CMD rspcmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_GET_THUMBNAIL_CMD>();
                // A non-RawFile argument reaches getThumb as null.
                RawFile file = inputparams[0] as RawFile;
                rspcmd.getThumb(file);
            }
            return null;
        }
    }
}
