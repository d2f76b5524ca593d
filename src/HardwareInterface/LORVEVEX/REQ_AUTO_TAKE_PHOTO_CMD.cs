/*
 * Builds the auto-capture command. It records the interval through PISettingDeviceParser, reads
 * the session id "sid" from the connected device's stored config, shows a confirm view, and
 * returns an IOMsg that carries the interval as AW_cdr_set_cmd content.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class REQ_AUTO_TAKE_PHOTO_CMD : HardwareInterface.REQ_AUTO_TAKE_PHOTO_CMD
    {
        public REQ_AUTO_TAKE_PHOTO_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            // inputparams[0] must be a boxed int, and the config must hold a boxed int under
            // "sid"; otherwise the casts throw.
            int lIntSpace = (int)inputparams[0];
            PISettingDeviceParser.SetAutoCapture(null, lIntSpace);

            System.Collections.Hashtable config = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<System.Collections.Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
            int sid = (int)config["sid"];

            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(string.Empty, null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE,
                PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

            return new IOMsg(sid, IOTYPE.NAT_CMD_AUTO_TIME_TAKE_PHOTO,
                UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(lIntSpace), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());
        }
    }
}
