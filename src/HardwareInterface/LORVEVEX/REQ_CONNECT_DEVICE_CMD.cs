/*
 * Opens a session with the device through the native connect call, given a uid and a password, and
 * updates the manager's online flag. CreateMsg builds no message to send and returns null on every
 * path, so all of its work is done as side effects.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class REQ_CONNECT_DEVICE_CMD : HardwareInterface.REQ_CONNECT_DEVICE_CMD
    {
        public REQ_CONNECT_DEVICE_CMD()
        {

        }



        

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            // With any argument count other than exactly two, nothing happens and null is
            // returned.
            if (inputparams.Length == 2)
            {
                string uid = (string)inputparams[0];
                string pwd = (string)inputparams[1];

                if (string.IsNullOrEmpty(uid))
                {
                    Debug.LogError("connectDevice() UID = NULL!");

                    // An empty uid or password reinitialises the manager and marks it offline
                    // before returning.
                    MonoSingleton<HardwareInterfaceManager>.Instance.ReInit();
                    MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, false);
                    return null;
                }

                if (string.IsNullOrEmpty(pwd))
                {
                    Debug.LogError("connectDevice() PWD = NULL!");
                    MonoSingleton<HardwareInterfaceManager>.Instance.ReInit();
                    MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, false);
                    return null;
                }

                // A sid of -1 from the native layer is logged as an error only when the manager
                // was not already online.
                int sid = UNJni.UnityConnectDeviceEx(uid,pwd);

                if (sid == -1 && !MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
                {
                    Debug.LogError("Connect Encryption Device Error!");
                }
                MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(true, true);
                Debug.Log("connectDevice() sid = " + sid);
            }
            return null;
        }
    }
}
