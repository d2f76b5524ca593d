/*
 * Builds the command text for action requests: a file-delete request fills a format string with
 * the file kind and name, and other actions use their command segment unchanged.
 */
using UnityEngine;

namespace HardwareInterface.USB
{
    /// <summary>
    /// 操作IO消息
    /// </summary>
    public class ACTIONIOMsg : IOMsg
    {
        public ACTIONIOMsg()
        {
        }

        protected override string CombineCMD(object cmd, params object[] paras)
        {
            if(ioType == IOTYPE.REQ_DELETE_FILE)
            {
                // paras[0] must be a RawFile and paras[1] the file name; any type other than photo
                // is written as "Video".
                RawFile.FileType rawFileType = ((RawFile)paras[0]).getType();
                string strFileType = rawFileType == RawFile.FileType.TYPE_PHOTO ? "Photo" : "Video";
                string strFileName = paras[1].ToString();
                // Formats the whole remark text rather than the current segment in cmd.
                return string.Format(IOTYPE.REQ_DELETE_FILE.GetRemarkInfo(), strFileType, strFileName);
            }
            else
            {
                return base.CombineCMD(cmd);
            }
        }
    }
}
