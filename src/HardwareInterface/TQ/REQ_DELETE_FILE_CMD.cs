/*
 * Turns a RawFile into the argument list of the delete request: its name, plus the folder and
 * camera name read from the IOMsg stored as its info.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_DELETE_FILE_CMD : global::HardwareInterface.REQ_DELETE_FILE_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            if (inputparams.Length == 1)
            {
                RawFile rawfile = inputparams[0] as RawFile;
                if (rawfile != null)
                {
                    IOMsg msgDesp = rawfile.getInfo() as IOMsg;
                    string strDir = msgDesp.GetParam(1);
                    string cameraname = msgDesp.GetParam(3);
                    // Parameters 1 and 3 of the stored listing message hold the folder and the
                    // camera name. The base request receives name, folder and camera in that
                    // order.
                    inputparams = new object[] { rawfile.getName(), strDir, cameraname };
                    return base.CreateMsg(rawCmd, inputparams);
                }
            }
            // Any other argument count, or a first argument that is not a RawFile, yields null.
            return null;
        }
    }
}
