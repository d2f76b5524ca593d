/*
 * Pulls the file names out of a file-list response: text that starts with "filelist" yields a
 * list, and any other text yields null.
 */
using System.Collections.Generic;
using System.Linq;
namespace HardwareInterface.USB
{
    /// <summary>
    /// 获取文件列表IO消息
    /// </summary>
    public class GETFILELISTIOMsg : IOMsg
    {
        public GETFILELISTIOMsg()
        {
        }

        public static List<string> GetFileNameList(IOMsg ioMsg)
        {
            List<string> fileNameList = null;
            string strData = ioMsg.StrData;
            if (strData.StartsWith("filelist"))
            {
                fileNameList = new List<string>();
                // Without a '/', the list comes back empty rather than null.
                if(strData.Contains('/'))
                {
                    UnityEngine.Debug.LogWarning(strData);
                    int begin = strData.IndexOf("list:");
                    int end = strData.LastIndexOf('/');
                    // Keeps the text between "list:" and the last '/'. For example,
                    // "filelist:a.jpg/b.mp4/" gives "a.jpg/b.mp4", which splits into two names.
                    strData = strData.Substring(begin + 5, end - begin - 5);
                    UnityEngine.Debug.LogWarning(strData);
                    fileNameList = strData.Split('/').ToList();
                }
            }
            return fileNameList;
        }      
    }
}
