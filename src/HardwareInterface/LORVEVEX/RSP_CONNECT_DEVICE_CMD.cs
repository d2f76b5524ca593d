/*
 * Turns connection events from the device into stored state. Each event type maps to a connection
 * state, and failures and going offline also map to a reason text. These are stored with the
 * message data before the base handler runs. Success records the session id and requests config,
 * network state and image parameters; a timeout retries the connect with the stored uid; a failure
 * clears the connect device unless the manager is already online.
 */
using System;
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace HardwareInterface.LORVEVEX
{
    public class RSP_CONNECT_DEVICE_CMD : HardwareInterface.RSP_CONNECT_DEVICE_CMD
    {
        /// <summary>
        /// Event-type-to-state lookup, built on first access through GetOrCreateObject from the
        /// table in the property below.
        /// </summary>
        StaticDictionary<IOTYPE, ECONNTECTSTATE> _DictIOTYPE2CONNECTSTATE;
        StaticDictionary<IOTYPE, string> _DictIOTYPE2Reason;

        private StaticDictionary<IOTYPE, ECONNTECTSTATE> dictIOTYPE2CONNECTSTATE
        {
            get
            {
                return _DictIOTYPE2CONNECTSTATE.GetOrCreateObject(new Dictionary<IOTYPE, ECONNTECTSTATE>()
            {
                {IOTYPE.AW_IOTYPE_USER_IPCAM_TIMEOUT_RECONNECT_RESP,ECONNTECTSTATE.ECS_TIMEOUT_RECONNECT_RESP},
                {IOTYPE.AW_IOTYPE_USER_IPCAM_OFF_LINE,ECONNTECTSTATE.ECS_OFF_LINE},
                {IOTYPE.NAT_CMD_GET_IQPARAM_RESP,ECONNTECTSTATE.GET_IQPARAM_RESP},
                {IOTYPE.AW_IOTYPE_USER_IPCAM_CONNECT_SUCESS,ECONNTECTSTATE.ECS_SUCCESS},
                {IOTYPE.AW_IOTYPE_USER_IPCAM_CONNECT_FAILED,ECONNTECTSTATE.ECS_FAILED},
                {IOTYPE.AW_IOTYPE_USER_IPCAM_CONNECT_FAILED_TOO_MANY_CLIENTS,ECONNTECTSTATE.ECS_FAILED}
            });
            }
        }


        /// <summary>
        /// Reason texts exist only for the two failure kinds and going offline; other event types
        /// have no entry.
        /// </summary>
        private StaticDictionary<IOTYPE, string> dictIOTYPE2_DictIOTYPE2Reason
        {
            get
            {
                return _DictIOTYPE2Reason.GetOrCreateObject(new Dictionary<IOTYPE, string>()
            {
                {IOTYPE.AW_IOTYPE_USER_IPCAM_CONNECT_FAILED,"Fail"},
                {IOTYPE.AW_IOTYPE_USER_IPCAM_CONNECT_FAILED_TOO_MANY_CLIENTS,"Too Many Clients"},
                {IOTYPE.AW_IOTYPE_USER_IPCAM_OFF_LINE,"Device OffLine"}
            });
            }
        }

        public RSP_CONNECT_DEVICE_CMD()
            : base()
        {
        }


        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;

            if (msg != null)
            {
                rawMSG = rawiomsg;

                IOTYPE iot = msg.getIOCtrlType();

                // Both lookups run before the switch, so _State and _Reason are set even for types
                // with no case below.
                _State = dictIOTYPE2CONNECTSTATE.GetDictionaryValue(iot);

                _Reason = dictIOTYPE2_DictIOTYPE2Reason.GetDictionaryValue(iot);

                data = msg.getData();

                switch (msg.getIOCtrlType())
                {
                    case IOTYPE.AW_IOTYPE_USER_IPCAM_TIMEOUT_RECONNECT_RESP:
                        OnTimeoutReconnect(msg);
                        break;


                    case IOTYPE.AW_IOTYPE_USER_IPCAM_CONNECT_SUCESS:
                        OnConnectSuccess(msg);
                        break;


                    // Too many clients takes the same path as a plain failure; only the reason
                    // text differs.
                    case IOTYPE.AW_IOTYPE_USER_IPCAM_CONNECT_FAILED:

                    case IOTYPE.AW_IOTYPE_USER_IPCAM_CONNECT_FAILED_TOO_MANY_CLIENTS:
                        OnConnectFailed(msg);
                        break;


                    // Image-parameter and offline events only update the stored state, reason and
                    // data.
                    case IOTYPE.NAT_CMD_GET_IQPARAM_RESP:
                        break;



                    case IOTYPE.AW_IOTYPE_USER_IPCAM_OFF_LINE:
                        break;

                }

                // The base handler runs for every non-null message, after the event-specific work.
                base.ProcessRsp(rawiomsg);
            }
        }


        private void OnTimeoutReconnect(object rawiomsg)
        {
            Debug.Log("sendConnectDevice()again");

            RawDevice device = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice();



            Debug.Log("sendConnectDevice() device = " + device);

            // The same UID and password that the search connected with.
            String uid = (string)device.GetValueByCmd<System.Collections.Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG)["uid"];
            String pwd = "12345678";



            // Goes back through REQ_CONNECT_DEVICE_CMD, so a further timeout repeats this cycle.
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CONNECT_DEVICE, uid, pwd);


        }

        private void OnConnectSuccess(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;

            Debug.Log(String.Format("respConnectDevSuccess() rtnMsg ={0:g}", msg.getIOCtrlType()));

            System.Collections.Hashtable lConfig = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<System.Collections.Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);


            // Storing the sid here lets the REQ_* builders address later messages; until now it
            // was 0.
            lConfig["sid"] = msg.getSid();

            lConfig["state"] = (int)ENUM_CONNECT_DEVICE_STATE.ECDS_CONNETED;

            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_GET_CONFIG, lConfig);

            Debug.Log("getAllConfig()");



            // Requests follow in this order: config, then network state with value 1, then image
            // parameters.
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_CONFIG);



            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_NET_CONNECT_STATE, 1);


            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_IQPARAM);

        }

        private void OnConnectFailed(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;

            Debug.Log("respConnectDevFail() rtnMsg = " + msg.toString());

            // The connect device is cleared only while the manager is offline; an online manager
            // keeps it.
            if (!MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().SetConnectDevice(null);
            }
        }



    }
}
