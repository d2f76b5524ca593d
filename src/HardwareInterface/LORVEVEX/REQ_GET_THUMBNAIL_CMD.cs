/*
 * Requests a thumbnail for one file. If the file already exists locally, no device message is
 * built: the file goes straight into the thumbnail handler's queue and null is returned. Otherwise
 * the device-side location is sent as UTF-8 bytes in the thumbnail layout.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using System.Collections;
    using System.Text;
    using HardwareInterface;
    using Newtonsoft.Json;

    public class REQ_GET_THUMBNAIL_CMD : HardwareInterface.REQ_GET_THUMBNAIL_CMD
	{
        public REQ_GET_THUMBNAIL_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            RawFile inputfile = inputparams[0] as RawFile;

            if (inputfile.LocalExist())
            {
                RSP_GET_THUMBNAIL_CMD cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_GET_THUMBNAIL_CMD>();
                cmd.getThumb(inputfile);
                // A null return means nothing is sent to the device for this file.
                return null;
            }

            byte[] filebytes = System.Text.Encoding.UTF8.GetBytes(inputfile.getLocation());
            Hashtable ht = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG, 0);
            int sid = (int)ht["sid"];

            IOMsg content = new IOMsg(sid, IOTYPE.NAT_CMD_GET_THUMBNAIL, UNIOCtrlDefs.AW_cdr_get_thumbnail.combindContent(filebytes), UNIOCtrlDefs.AW_cdr_get_thumbnail.getTotalSize());
            return content;
        }
	}
}
