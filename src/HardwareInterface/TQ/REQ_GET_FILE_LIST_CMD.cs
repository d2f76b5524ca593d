/*
 * Prepares the static state of RSP_GET_FILE_LIST_CMD before each file-list pass. The string
 * argument picks the file type the response handler follows next. Only a "normal" pass clears the
 * collected list, so later passes add to it.
 */
using UnityEngine;
namespace HardwareInterface.TQ
{
    public class REQ_GET_FILE_LIST_CMD : global::HardwareInterface.REQ_GET_FILE_LIST_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            if (inputparams.Length == 0)
            {
                // With no argument the request defaults to a normal pass.
                inputparams = new object[] { "normal" };
            }

            // A first argument that is not a string throws here.
            var type = (string)inputparams[0];
            RSP_GET_FILE_LIST_CMD.DeviceFileType metype = RSP_GET_FILE_LIST_CMD.DeviceFileType.NULL;

            switch (type)
            {
                case "normal":
                    RSP_GET_FILE_LIST_CMD.Init();
                    metype = RSP_GET_FILE_LIST_CMD.DeviceFileType.Normal;
                    break;
                case "lock":
                    metype = RSP_GET_FILE_LIST_CMD.DeviceFileType.Lock;
                    break;
                case "picture":
                    metype = RSP_GET_FILE_LIST_CMD.DeviceFileType.Picture;
                    break;
                // Unknown strings leave the type NULL, which the response handler treats as the
                // last pass.
                default: break;
            }
            RSP_GET_FILE_LIST_CMD.SetDeviceFileType(metype);

            return base.CreateMsg(rawCmd, inputparams);
        }
    }
}
