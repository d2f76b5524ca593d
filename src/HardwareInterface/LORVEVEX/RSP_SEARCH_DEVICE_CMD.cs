/*
 * Handles a device found by the LAN search. It reads the uid and IP from the first search record
 * and ensures a connect device exists for the current SSID. It then stores a fresh config table
 * with a zero session id and requests a connection at once with a fixed password. The base handler
 * runs afterwards for every call, including a null message.
 */
using System;
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class RSP_SEARCH_DEVICE_CMD : HardwareInterface.RSP_SEARCH_DEVICE_CMD
    {
        public RSP_SEARCH_DEVICE_CMD()
        {
        }


        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;

            OnFindDevice(rawiomsg);
            base.ProcessRsp(rawiomsg);
        }





        protected override void OnFindDevice(object rawiomsg)
        {


            IOMsg msg = rawiomsg as IOMsg;

            if (msg != null)
            {

                // Number of records in the payload, used only for logging; a payload two records
                // long gives 2. Only record 0 is parsed.
                int lintSum = msg.getLen() / UNIOCtrlDefs.LanSearchInfo.getTotalSize();

                UNIOCtrlDefs.LanSearchInfo lSearchInfo = new UNIOCtrlDefs.LanSearchInfo(msg.getData(), 0);

                string uid = string.Empty;
                string ip = string.Empty;


                // The fields are fixed-size byte arrays padded with NUL; trimming removes the
                // padding.
                uid = System.Text.Encoding.UTF8.GetString(lSearchInfo.UID).Trim('\0');

                // A missing uid stops here, so no config is stored and no connect is sent.
                if (string.IsNullOrEmpty(uid))
                {
                    Debug.LogError("respSearchDevice() uid null error!");
                    return;
                }

                ip = System.Text.Encoding.UTF8.GetString(lSearchInfo.IP).Trim('\0');

                string ssid = PiMessage.getCurrentSSID();



                Debug.Log(new System.Text.StringBuilder("respSearchDevice() num==").Append(lintSum).Append(" uid=").Append(uid).Append(" ip=").Append(ip).Append(" device=").Append(MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice()));

                if (MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice() == null)
                {
                    // A device entry keyed by the SSID is created only when none is set; an
                    // existing one is reused.
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().SetConnectDevice(ssid, String.Empty, String.Empty);
                }


                // The uid is also persisted in PlayerPrefs under "device_uid".
                PlayerPrefs.SetString("device_uid", uid);


                // A new table replaces any earlier config, so sid is reset to 0 and state to
                // unknown until the connect succeeds.
                System.Collections.Hashtable config = new System.Collections.Hashtable();






                config.Add("uid", uid);

                config.Add("pwd", string.Empty);

                config.Add("ip", ip);
                config.Add("state", (int)ENUM_CONNECT_DEVICE_STATE.ECDS_UNKNOWN);
                config.Add("sid", 0);

                config.Add("ssid", ssid);


                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_GET_CONFIG, config);

                // RSP_CONNECT_DEVICE_CMD uses the same fixed password when it retries after a
                // timeout.
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CONNECT_DEVICE, uid, "12345678");
            }
        }
    }
}
