/*
 * Collects the device's file listing one entry at a time and turns it into RawFile records. Each
 * RSP_GET_FILE reply is stored in a static list and answered with REQ_CMD_NEXTFILE. Each finish
 * reply either starts another pass with a different file type or, on the last pass, parses the
 * collected entries, registers them as remote files with the local device service, and calls the
 * base handler. REQ_GET_FILE_LIST_CMD shares the static type and list: it sets the type, and it
 * clears the list before a normal pass.
 */
using CoreFramework;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Net;
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class RSP_GET_FILE_LIST_CMD : global::HardwareInterface.RSP_GET_FILE_LIST_CMD
    {
        /// <summary>
        /// A member's Remark string is what a follow-up pass sends back to REQ_GET_FILE_LIST_CMD as
        /// its argument.
        /// </summary>
        public enum DeviceFileType
        {
            NULL,
            [Remark("normal")]
            Normal,
            [Remark("picture")]
            Lock,
            [Remark("picture")]
            Picture
        }

        /// <summary>
        /// Static, so every instance sees the pass in progress. It returns to NULL once the last
        /// pass finishes.
        /// </summary>
        public static DeviceFileType deviceFileType = DeviceFileType.NULL;

        public static void SetDeviceFileType(DeviceFileType mDeviceFileType)
        {
            deviceFileType = mDeviceFileType;
        }

        /// <summary>
        /// Static buffer of raw listing replies. Entries from every pass since the last normal pass
        /// accumulate here until they are parsed.
        /// </summary>
        public static List<IOMsg> listFileInfo = new List<IOMsg>();

        public static void Init()
        {
            listFileInfo.Clear();
        }

        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                switch (msg.IOType)
                {
                    case IOTYPE.RSP_GET_FILE:
                        listFileInfo.Add(msg);
                        // Asking for the next entry after storing each one keeps the listing going
                        // until the device sends RSP_GETCAMFILE_FINISH.
                        TQService.Instance.CreateMsgAndSend(IOTYPE.REQ_CMD_NEXTFILE);
                        break;
                    case IOTYPE.RSP_GETCAMFILE_FINISH:
                        // Normal and Lock passes chain into another REQ_GET_FILE_LIST request. Any
                        // other type, NULL included, ends the chain.
                        if (deviceFileType == DeviceFileType.Normal)
                        {
                            SendMsg(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST, DeviceFileType.Lock.GetRemarkInfo());
                        }
                        else if (deviceFileType == DeviceFileType.Lock)
                        {
                            SendMsg(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST, DeviceFileType.Picture.GetRemarkInfo());
                        }
                        else
                        {
                            deviceFileType = DeviceFileType.NULL;
                            Debug.LogWarning("Get File List finish!");
                            // The finish message is not added to the list; it is only forwarded to
                            // the base handler.
                            OnReceiveFileList(msg);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void OnReceiveFileList(IOMsg rawiomsg)
        {
            // Each parsed file first gets the Remote location on its own.
            List<RawFile> filelist = ParseStringToRawFileList(listFileInfo);
            foreach (var item in filelist)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().AddFileLocation(RawFile.LocationFlags.Remote, item);
            }
            // The whole parsed list is then passed with the Remote flag, even when it is empty.
            MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().
                        AddLocationInListAndRemoveLocationNotInList(filelist, RawFile.LocationFlags.Remote);
            if (null != filelist)
            {
                base.ProcessRsp(rawiomsg);
            }
        }

        /// <summary>
        /// Root of the file server: the tq_file_base_url setting, with a fallback built from http,
        /// TQService.ServerIP and port 80.
        /// </summary>
        private string baseUrl
        {
            get { return AppSettings.Get("tq_file_base_url", "http://" + TQService.Instance.ServerIP + ":80"); }
        }

        /// <summary>
        /// Builds RawFiles from the stored replies. Parameter 0 is the file name, parameter 2 holds
        /// the file folder and the thumbnail folder joined by '&amp;', and parameter 4 is the size.
        /// Only entries whose StrData contains "jpg" or "mp4" are kept.
        /// </summary>
        private List<RawFile> ParseStringToRawFileList(List<IOMsg> fileInfoList)
        {
            List<RawFile> rawfileList = new List<RawFile>();

            foreach (var item in fileInfoList)
            {
                try
                {
                    RawFile rawFile = null;
                    string oldName = item.StrData;
                    string[] rootPath = item.GetParam(2).Split('&');
                    string rPath = rootPath[0];
                    // A parameter 2 without '&' makes rootPath[1] throw, and the catch below logs
                    // and rethrows it.
                    string tPath = rootPath[1];
                    string name = item.GetParam(0);
                    // The thumbnail name is the text before the first '.' plus ".jpg". For
                    // example, "A.mp4" gives "A.jpg", and "A.b.mp4" also gives "A.jpg".
                    string[] strHouzhui = name.Split('.');
                    string jpgName = strHouzhui[0] + ".jpg";
                    if (oldName.Contains("jpg") || oldName.Contains("mp4"))
                    {
                        // The file URL is baseUrl, "/", the file folder, "/" and the name. The
                        // thumbnail URL uses the thumbnail folder the same way.
                        string location = "/" + rPath + "/" + name;
                        rawFile = new RawFile(name);
                        rawFile.setInfo(item);
                        rawFile.setUrl(baseUrl + location);
                        rawFile.setThumbUrl(baseUrl + "/" + tPath + "/" + jpgName);
                        MonoSingleton<HardwareInterfaceManager>.Instance.
                            GetRemoteDeviceService().SetLocalThumbFullPathNameByFileName(rawFile);
                        rawFile.setSize(item.GetParam(4).ConvertTo<long>());
                        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetFileCreateTime(rawFile);
                    }
                    else
                    {
                        continue;
                    }
                    rawfileList.Add(rawFile);
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetFileCreateTime(rawFile);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    // Rethrowing means one bad entry aborts the whole parse, and no list is
                    // returned.
                    throw;
                }
            }
            return rawfileList;
        }

        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="url">文件的链接格式的路径</param>
        /// <returns>返回文件大小Byte</returns>
        private long GetFileSize(string url)
        {
            long size = 0;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // A HEAD request fetches only headers, so the size is read without downloading the
            // file. The 5000 ms timeout bounds each call.
            request.Method = "HEAD";
            request.Timeout = 5000;
            // GetResponse blocks and throws WebException for error statuses and timeouts. Other
            // success codes return 0, and a missing Content-Length gives -1.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if ((int)response.StatusCode == 200)
            {
                size = response.ContentLength;
            }
            response.Close();
            return size;
        }

        /// <summary>
        /// 将文件路径拼接为完整的URL
        /// </summary>
        /// <param name="name">文件路径</param>
        private string ToFileUrl(string name)
        {
            return this.baseUrl + name;
        }

        /// <summary>
        /// 检查获取到的列表是否为空
        /// </summary>
        /// <param name="list">需要进行检查的列表</param>
        private bool checkListIsEmpty(List<RawFile> list)
        {
            bool boo = false;
            // Treats both null and a zero count as empty.
            if (null == list || 0 >= list.Count)
            {
                boo = true;
            }
            return boo;

        }

        /// <summary>
        /// 根据文件路径生成可用的URL地址，为视频设置缩略图地址，并获取文件大小。
        /// </summary>
        /// <param name="list">需要进行操作的列表</param>
        private void refreshListUrlInList(List<RawFile> list)
        {
            if (!this.checkListIsEmpty(list))
            {
                int listcount = list.Count;
                // For each file, the URL is baseUrl plus its location. Videos also get a fixed
                // thumbnail path built from the name without its extension. The size then comes
                // from one blocking HEAD request per file.
                for (int i = 0; i < listcount; i++)
                {
                    RawFile rawfile = list[i];
                    rawfile.setUrl(this.ToFileUrl(rawfile.getLocation()));
                    if (rawfile.getType() == RawFile.FileType.TYPE_VIDEO)
                    {
                        var thumbUrl = baseUrl + "/mmc/DCIM/100CVR/Video/." + MiscHelper.getFileNameNoEx(rawfile.getName()) + ".jpg";
                        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().
                            SetLocalThumbFullPathNameByFileName(rawfile);
                        rawfile.setThumbUrl(thumbUrl);
                    }
                    list[i].setSize(GetFileSize(list[i].getUrl()));//通过获取地址的方式来获取URL指向文件的大小
                }
            }
        }

        /// <summary>
        /// Issues the follow-up list request through HardwareInterfaceManager.Req_Command.
        /// </summary>
        private void SendMsg(ENUM_COMMAND_DEF commandDef, params object[] pars)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(commandDef, pars);
        }
    }
}
