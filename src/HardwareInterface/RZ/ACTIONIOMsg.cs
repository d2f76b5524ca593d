/*
 * Builds action commands. A delete-file request fills its template with a folder and the file
 * name, where the folder is Photo or Video from the RawFile's type; other action types keep the
 * base template.
 */
namespace HardwareInterface.RZ
{
    // portocol of action operation
    public class ACTIONIOMsg : IOMsg
    {
        public ACTIONIOMsg()
        {
        }

        protected override string CombineCMD(object cmd, params object[] paras)
        {
            if (this.ioType == IOTYPE.REQ_DELETE_FILE)
            {
                RawFile rawFile = (RawFile)paras[0];
                RawFile.FileType type = rawFile.getType();
                string folderName = type == RawFile.FileType.TYPE_PHOTO ? "Photo" : "Video";
                string fileName = paras[1].ToString();
                return string.Format(IOTYPE.REQ_DELETE_FILE.GetRemarkInfo(), folderName, fileName);
            }

            return base.CombineCMD(cmd, new object[0]);
        }
    }
}
