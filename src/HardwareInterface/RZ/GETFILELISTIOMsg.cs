/*
 * Turns a reply that starts with "filelist" into file names by splitting the text between "list:"
 * and the last '/' on '/'. Any other reply gives null, and a reply with no '/' gives an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HardwareInterface.RZ
{
    public class GETFILELISTIOMsg : IOMsg
    {
        public GETFILELISTIOMsg()
        {
        }

        public static List<string> GetFileNameList(IOMsg ioMsg)
        {
            List<string> fileNameList = null;
            string receiveValue = ioMsg.StrData;
            if (receiveValue.StartsWith("filelist"))
            {
                fileNameList = new List<string>();
                if (receiveValue.Contains('/'))
                {
                    Debug.LogWarning(receiveValue);
                    int startIndex = receiveValue.IndexOf("list:");
                    int endIndex = receiveValue.LastIndexOf('/');
                    // Example: "filelist:a.jpg/b.mp4/" keeps "a.jpg/b.mp4" and yields the two
                    // names a.jpg and b.mp4.
                    receiveValue = receiveValue.Substring(startIndex + 5, endIndex - startIndex - 5);
                    Debug.LogWarning(receiveValue);
                    fileNameList = receiveValue.Split('/').ToList();
                }
            }
            return fileNameList;
        }
    }
}
