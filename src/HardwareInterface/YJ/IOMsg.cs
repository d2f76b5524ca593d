using System.Collections.Generic;

namespace HardwareInterface.YJ
{
    /// <summary>
    /// The cable-link text message of USB.IOMsg (lines pin, cmdfrom, cmdseq, cmd_type, cmd_num, then
    /// the commands, each ended by ';'), keyed by the YJ IOTYPE: cmdseq is the YJ value, and the
    /// command text and cmd_type come from the YJ remarks. A reply is the type after its cmdseq; a
    /// file list, which starts with "filelist", is RSP_GET_FILE_LIST.
    /// </summary>
    public class IOMsg : USB.IOMsg
    {
        IOTYPE yjType;

        public new IOTYPE IOType
        {
            get { return yjType; }
        }

        void SetType(IOTYPE type)
        {
            yjType = type;
            // The base writes cmdseq from this value.
            ioType = (USB.IOTYPE)(int)type;
        }

        public static new IOMsg CreateReqMsg(object oIoType, params object[] paras)
        {
            IOMsg msg = new IOMsg();
            msg.SetType(oIoType.ConvertTo<IOTYPE>());
            string remark = msg.yjType.GetRemarkInfo();
            if (remark != null)
            {
                msg.listCMD = new List<string>();
                foreach (string cmd in remark.Split('#'))
                {
                    msg.listCMD.Add(Combine(cmd, paras));
                }
            }
            return msg;
        }

        /// <summary>
        /// Text with neither a file list nor a cmdseq line gives type NONE.
        /// </summary>
        public static new IOMsg CreateRspMsg(byte[] data)
        {
            IOMsg msg = new IOMsg();
            msg.data = data;
            string strCmdseq = msg.GetParamaValue(RSPCMDTYPE.CMD_SEQ);
            if (msg.StrData.StartsWith("filelist"))
            {
                msg.SetType(IOTYPE.RSP_GET_FILE_LIST);
            }
            else if (!strCmdseq.IsNullOrEmpty())
            {
                msg.SetType((IOTYPE)(strCmdseq.ToInt() + 1));
            }
            return msg;
        }

        /// <summary>
        /// A RawFile argument fills {0} with Photo or Video and {1} with its name (the delete command).
        /// </summary>
        static string Combine(string cmd, object[] paras)
        {
            RawFile file = paras.Length > 0 ? paras[0] as RawFile : null;
            if (file != null)
            {
                return string.Format(cmd, file.getType() == RawFile.FileType.TYPE_PHOTO ? "Photo" : "Video", file.getName());
            }
            return string.Format(cmd, paras);
        }

        /// <summary>
        /// The base writes cmd_type from the USB remark of the same value; the YJ remark's goes in
        /// its place.
        /// </summary>
        public override string Format()
        {
            return base.Format().Replace(cmd_typePN + ':' + GetCMDType().ToString().ToLower() + RT,
                cmd_typePN + ':' + yjType.GetRemarkData<IOCMDTYPE>().ToString().ToLower() + RT);
        }
    }
}
