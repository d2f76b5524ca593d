/*
 * Starts timed capture with the value given in the first parameter. It saves that value in the
 * settings, shows a blank ECMV_NONE view and returns the device message carrying it. In timer
 * mode, RSP_TAKE_PHOTO_CMD forwards the reply to RSP_TIME_TAKE_PHOTO_CMD.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class REQ_TIME_TAKE_PHOTO_CMD : HardwareInterface.REQ_TIME_TAKE_PHOTO_CMD
    {
        public REQ_TIME_TAKE_PHOTO_CMD()
            : base()
        {
        }


        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_TIME_TAKE_PHOTO_CMD");
            int lIntSpace = (int)inputparams[0];

            Debug.LogError("REQ_TIME_TAKE_PHOTO_CMD: " + lIntSpace);

            // The setting is saved before the message is built, so it changes locally even if the
            // device never answers.
            PISettingDeviceParser.SetTimeCaptureTime(null, lIntSpace);

            System.Collections.Hashtable config = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<System.Collections.Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

            int sid = (int)config["sid"];

            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(string.Empty, null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE,
                PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

  
            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_TIME_TAKE_PHOTO,
                UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(lIntSpace), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());
            return msg;
        }
    }
}
