/*
 * Builds a file list request whose IO type is taken from the raw command rather than fixed, with
 * the cached session id and the value 1.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using System.Collections;
    using HardwareInterface;
    using Newtonsoft.Json;

    public class REQ_GET_FILE_LIST_CMD : HardwareInterface.REQ_GET_FILE_LIST_CMD
	{
        public REQ_GET_FILE_LIST_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_GET_FILE_LIST_CMD");
            Hashtable ht = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG, 0);
            int sid = (int)ht["sid"];

            // rawCmd must be a boxed IOTYPE. The reply comes back in pages that
            // RSP_GET_FILE_LIST_CMD joins.
            IOMsg content = new IOMsg(sid, (IOTYPE)rawCmd, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(1), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());
            return content;
        }
	}
}
