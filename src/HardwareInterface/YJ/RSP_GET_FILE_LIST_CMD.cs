/*
 * Turns the device's file name list into RawFile records with HTTP URLs, sizes and thumbnail URLs,
 * then passes them to the local file service. ProcessRsp parses the names, marks each file as
 * remote, hands the whole list to AddLocationInListAndRemoveLocationNotInList and then calls the
 * base handler. Parsing keeps only names containing jpg or mp4 and reuses existing records, and a
 * final pass sets thumbnail URLs and fetches each size with a blocking HTTP HEAD request.
 */
using UnityEngine;
using System.Net;
using System;
using System.Collections.Generic;
using System.IO;

namespace HardwareInterface.YJ
{
    using HardwareInterface.USB;
    public class RSP_GET_FILE_LIST_CMD : HardwareInterface.RSP_GET_FILE_LIST_CMD
    {
        /// <summary>
        /// Read once per instance from settings, with a default device address; every file and
        /// thumbnail URL starts with it.
        /// </summary>
        private string baseUrl = AppSettings.Get("yj_base_url", "http://192.168.0.1:80");
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                List<string> nameList = GETFILELISTIOMsg.GetFileNameList(iomsg);
                // A null name list means the reply held no list; only the command parameter is
                // logged and nothing else changes.
                if (nameList == null)
                {
                    Debug.LogWarning("Get File State:\r\n" + iomsg.GetParamaValue(IOMsg.RSPCMDTYPE.CMD));
                }
                else
                {
                    List<RawFile> listRawFile = ParseStringToRawFileList(nameList);

                    foreach (RawFile rawFile in listRawFile)
                    {
                        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().AddFileLocation(RawFile.LocationFlags.Remote, rawFile);
                    }
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().AddLocationInListAndRemoveLocationNotInList(listRawFile, RawFile.LocationFlags.Remote);

                    if (listRawFile != null)
                    {
                        base.ProcessRsp(rawiomsg);
                    }
                }
            }
        }

        private List<RawFile> ParseStringToRawFileList(List<string> stringList)
        {
            List<RawFile> comingList = new List<RawFile>();
            foreach (string item in stringList)
            {
                RawFile newRawFile = null;

                // This is a substring test, so a name containing jpg or mp4 anywhere is kept;
                // other names are skipped and never reach the service.
                if (item.Contains("jpg"))
                {
                    // Reusing the record already known to the local service keeps its state; a new
                    // RawFile is made only for an unseen name.
                    RawFile fileTemp = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFile(item);
                    if (fileTemp == null)
                    {
                        newRawFile = new RawFile(item);
                    }
                    else
                    {
                        newRawFile = fileTemp;
                    }
                    // Photos and videos sit in separate folders, e.g. A.jpg becomes baseUrl +
                    // /mmc/DCIM/100CVR/Photo/A.jpg.
                    newRawFile.setUrl(ToFileUrl(@"/mmc/DCIM/100CVR/Photo/" + item));
                }
                else if (item.Contains("mp4"))
                {
                    RawFile fileTemp = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFile(item);
                    if (fileTemp == null)
                    {
                        newRawFile = new RawFile(item);
                    }
                    else
                    {
                        newRawFile = fileTemp;
                    }
                    newRawFile.setUrl(ToFileUrl(@"/mmc/DCIM/100CVR/Video/" + item));
                }
                else
                {
                    continue;
                }
                comingList.Add(newRawFile);

                MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetFileCreateTime(newRawFile);
            }
            // Runs after the whole list is built, so size requests go one at a time on the calling
            // thread.
            refreshListUrlInList(comingList);
            return comingList;
        }

        /// <summary>
        /// Returns the Content-Length of a HEAD reply, or 0 on a WebException or non-OK status;
        /// HttpWebResponse reports -1 when the header is absent.
        /// </summary>
        private long GetFileSize(string url)
        {
            long ContentLength = 0;
            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
            req.Method = "HEAD";
            req.Timeout = 5000;//超时
            // GetResponse throws on a timeout or an error status; the size then stays 0.
            HttpWebResponse res;
            try
            {
                res = req.GetResponse() as HttpWebResponse;
            }
            catch (WebException)
            {
                return ContentLength;
            }
            if (res.StatusCode == HttpStatusCode.OK)
            {
                ContentLength = res.ContentLength;
            }
            res.Close();
            return ContentLength;
        }

        /// <summary>
        /// Prefixes baseUrl to the file path.
        /// </summary>
        private string ToFileUrl(string name)
        {
            return baseUrl + name;
        }

        private bool checkListIsEmpty(List<RawFile> list)
        {
            // Null and an empty list are treated alike.
            bool bEmpty = false;
            if (list == null || list.Count <= 0)
            {
                bEmpty = true;
            }
            return bEmpty;
        }



        private void refreshListUrlInList(List<RawFile> list)
        {
            if (!checkListIsEmpty(list))
            {
                int count = list.Count;
                RawFile rawFile;
                for (int i = 0; i < count; i++)
                {
                    rawFile = list[i];
                    if (rawFile.getType() == RawFile.FileType.TYPE_VIDEO)
                    {
                        // A video thumbnail URL is "/mmc/DCIM/100CVR/Video/." plus getFileNameNoEx
                        // of the name plus ".jpg".
                        string urlTemp = baseUrl + "/mmc/DCIM/100CVR/Video/" + "." + rawFile.getName().getFileNameNoEx() + ".jpg";

                        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetLocalThumbFullPathNameByFileName(rawFile);
                        rawFile.setThumbUrl(urlTemp);
                    }
                    else if (rawFile.getType() == RawFile.FileType.TYPE_PHOTO)
                    {
                        // A photo is its own thumbnail source, so its thumb URL is the file URL.
                        string urlTemp = rawFile.getUrl();

                        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetLocalThumbFullPathNameByFileName(rawFile);
                        rawFile.setThumbUrl(urlTemp);
                        
                    }
                    // Runs for every file, including types that match neither branch, and can take
                    // up to the 5000 ms timeout per file.
                    list[i].setSize(GetFileSize(list[i].getUrl()));
                }
            }
        }

    }
}
