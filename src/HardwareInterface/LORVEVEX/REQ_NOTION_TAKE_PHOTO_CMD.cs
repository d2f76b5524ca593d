/*
 * Starts continuous capture at the interval given in the first parameter. It records the interval
 * in the settings, shows a blank confirm view and returns a device message carrying that interval.
 * RSP_NOTION_TAKE_PHOTO_CMD closes the view once the device answers.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class REQ_NOTION_TAKE_PHOTO_CMD : HardwareInterface.REQ_NOTION_TAKE_PHOTO_CMD
    {
        public REQ_NOTION_TAKE_PHOTO_CMD()
            : base()
        {
        }


        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_NOTION_TAKE_PHOTO_CMD");
            int lIntSpace = (int)inputparams[0]; 

            Debug.LogError("REQ_NOTION_TAKE_PHOTO_CMD: " + lIntSpace);

            PISettingDeviceParser.SetTimeConTime(null, lIntSpace);

            System.Collections.Hashtable config = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<System.Collections.Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

            int sid = (int)config["sid"];


            // The view is shown with empty text and no callbacks; the response handlers close
            // views of this same ECMV_NONE kind.
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(string.Empty,null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE,
                PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);


            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_NOTION_TAKE_PHOTO,
                UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(lIntSpace), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());

            return msg;
        }
    }
}
