/*
 * Builds the message that sets photo quality from the first parameter, packed with AW_cdr_set_cmd
 * and addressed with the session id from the device config.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class REQ_SET_PHOTO_QUALITY_CMD : HardwareInterface.REQ_SET_PHOTO_QUALITY_CMD
    {
        public REQ_SET_PHOTO_QUALITY_CMD()
            : base()
        {
        }


        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_SET_PHOTO_QUALITY_CMD");
            // The first parameter must be a boxed int, or this cast throws.
            int lintQuality = (int)inputparams[0];
            // 获取配置信息
            System.Collections.Hashtable config = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<System.Collections.Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
            // sid is only meaningful after a successful connect; before that it is 0.
            int sid = (int)config["sid"];


           
            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_SET_PHOTO_QUALITY, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(lintQuality), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());

            return msg;
        }
    }
}
