/*
 * Builds the delete request for one file. The file's device-side path is sent as UTF-8 bytes in
 * the handle-file layout, addressed with the session id from the cached config table.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using System.Collections;
    using System.Text;
    using HardwareInterface;

    public class REQ_DELETE_FILE_CMD : HardwareInterface.REQ_DELETE_FILE_CMD
	{
        public REQ_DELETE_FILE_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
			// The first parameter must be a RawFile whose URL starts with the download server URL,
			// or the Substring below cannot cut the prefix.
			RawFile inputfile = inputparams[0] as RawFile;
            // Drops the device server prefix of the file's URL so that only the device-side path is
            // sent.
            byte[] filebytes = System.Text.Encoding.UTF8.GetBytes(inputfile.getUrl().Substring(MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetDownloadServerUrl().Length));
            Hashtable ht = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG, 0);
            int sid = (int)ht["sid"];

            IOMsg content = new IOMsg(sid, IOTYPE.NAT_CMD_DELETE_FILE, UNIOCtrlDefs.AW_cdr_handle_file.combindContent(filebytes), UNIOCtrlDefs.AW_cdr_handle_file.getTotalSize());
            return content;
        }
	}
}
