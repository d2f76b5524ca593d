/*
 * Builds the single-shot take-photo message for the current session, carrying a payload of 0
 * packed like the other integer commands. Its reply goes to RSP_TAKE_PHOTO_CMD, which branches on
 * the cached capture mode.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class REQ_TAKE_PHOTO_CMD : HardwareInterface.REQ_TAKE_PHOTO_CMD
    {
        public REQ_TAKE_PHOTO_CMD()
            : base()
        {
        }


        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_TAKE_PHOTO_CMD");
            System.Collections.Hashtable config = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<System.Collections.Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

            int sid = (int)config["sid"];
            
            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_TAKE_PHOTO,
                UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(0), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());

            return msg;
        }
    }
}
