/*
 * Rebuilds the Wi-Fi password request so the device receives the current SSID and the new
 * password. It logs masked placeholders for both passwords, runs the password response handler
 * immediately, and builds the message from the replaced parameters.
 */
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class REQ_SET_WIFI_PWD_CMD : HardwareInterface.REQ_SET_WIFI_PWD_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            
            string oldPwd = (string)inputparams[0];
            string newPwd = (string)inputparams[1];

            string ssid = PiMessage.getCurrentSSID();

            // The base builder receives only ssid and newPwd, in that order; the old password is
            // not sent.
            inputparams = new object[]
            {
                ssid,newPwd
            };

            Debug.Log("old pwd: ******");
            Debug.Log("new pwd: ******");

            RSP_SET_WIFI_PWD_CMD CheckRsp = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SET_WIFI_PWD_CMD>();
            // The response object itself is passed rather than an IOMsg, so its handler sees no
            // reply content.
            CheckRsp.ProcessRsp(CheckRsp);


            return base.CreateMsg(rawCmd, inputparams);

            
        }
    }
}
