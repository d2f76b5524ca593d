/*
 * Reassembles the device's paged file list reply and turns it into RawFile entries. Each page
 * carries currentIndex and totalCnt. A page with index 0 clears the buffer, every page is
 * appended, and only the page with index totalCnt - 1 triggers joining, parsing and handing the
 * files to the local device service with the Remote flag. The joined text is a ';'-separated list
 * of 'path:size' entries. Each entry becomes a RawFile with a download URL, a device location, a
 * thumbnail URL and a create time.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using System.Text;
    using HardwareInterface;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using ICSharpCode.SharpZipLib.Zip;

    public class RSP_GET_FILE_LIST_CMD : HardwareInterface.RSP_GET_FILE_LIST_CMD
	{
        public RSP_GET_FILE_LIST_CMD()
            : base()
        {
        }

        /// <summary>
        /// Holds pages across separate ProcessRsp calls until the last page arrives. It is cleared
        /// only when a page with index 0 comes in.
        /// </summary>
        List<UNIOCtrlDefs.AW_cdr_get_file_list> tmpFileList = new List<UNIOCtrlDefs.AW_cdr_get_file_list>();
        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_GET_FILE_LIST_CMD");
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                UNIOCtrlDefs.AW_cdr_get_file_list filelist = new UNIOCtrlDefs.AW_cdr_get_file_list(msg.getData());
                Debug.LogError("filelist: " + filelist.toString());
                // Index 0 starts a new list and drops pages left over from an earlier request.
                if (filelist.currentIndex == 0)
                    tmpFileList.Clear();

                tmpFileList.Add(filelist);
                // For example, with totalCnt 3, pages 0 and 1 are only buffered and page 2 builds
                // the list.
                if (filelist.currentIndex == filelist.totalCnt - 1)
                {
                    List<RawFile> _locRemote_files_list = handleIOCtrlReapCombineFileLists(tmpFileList);

                    foreach (RawFile rf in _locRemote_files_list)
                    {
                        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().AddFileLocation(RawFile.LocationFlags.Remote, rf);
                    }
                    // After each file has been flagged individually, the whole list is passed with
                    // the Remote flag so the service can reconcile files it holds that are not in
                    // this list.
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().AddLocationInListAndRemoveLocationNotInList(_locRemote_files_list, RawFile.LocationFlags.Remote);

                    if (_locRemote_files_list != null)
                        base.ProcessRsp(rawiomsg);
                }
            }
        }

        /// <summary>
        /// Performs the same page buffering as ProcessRsp but returns the joined list instead of
        /// syncing it. It returns null for every page but the last.
        /// </summary>
        private List<RawFile> handleIOCtrlRespGetFileList(UNIOCtrlDefs.AW_cdr_get_file_list filelist)
        {
            if (filelist.currentIndex == 0)
            {
                tmpFileList.Clear();
            }
            tmpFileList.Add(filelist);
            if (filelist.currentIndex == filelist.totalCnt - 1)
            {
                return handleIOCtrlReapCombineFileLists(tmpFileList);
            }
            return null;
        }

        /// <summary>
        /// Concatenates pages in arrival order, decoding each page as UTF-8 and trimming NUL
        /// padding from both ends. An entry split across two pages is joined back whole.
        /// </summary>
        private List<RawFile> handleIOCtrlReapCombineFileLists(List<UNIOCtrlDefs.AW_cdr_get_file_list> tmpFile_lists)
        {
            if (tmpFile_lists == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();

            int arraysize = tmpFile_lists.Count;
            for (int i = 0; i < arraysize; ++i)
            {
                sb.Append(System.Text.Encoding.UTF8.GetString(tmpFile_lists[i].filelist).Trim('\0'));
            }
            return refreshFileListResp(sb.ToString());
        }

        /// <summary>
        /// Parses 'path:size' entries separated by ';'. For example,
        /// '/mnt/extsd/video/A.mp4:1048576;' gives one file named A.mp4 of 1048576 bytes, and the
        /// empty entry after the final ';' is skipped.
        /// </summary>
        List<RawFile> refreshFileListResp(string filelist)
        {
            List<RawFile> remote_file_list = new List<RawFile>();
            string[] files = filelist.Split(new char[] { ';' });
            if (files.Length <= 0)
            {
                return null;
            }
            int count = files.Length;
            string name, path;
            long size;
            string[] tmpfile;
            // Walks the entries from last to first, so the returned list is in the reverse of the
            // device's order.
            for (int i = count - 1; i >= 0; --i)
            {
                // Entries without ':' are skipped, as is the empty entry left by a trailing ';'.
                if (files[i].Contains(":") && files[i] != string.Empty)
                {
                    tmpfile = files[i].Split(':');
                    if (tmpfile.Length < 2)
                        continue;
                    path = tmpfile[0];
                    name = System.IO.Path.GetFileName(path);
                    // long.Parse throws on a size that is not a number, which aborts parsing of
                    // the whole list.
                    size = long.Parse(tmpfile[1]);
                    RawFile file = new RawFile(name);
                    file.setSize(size);
                    file.setEditing(false);
                    // The URL is the download server URL for the device path. REQ_DELETE_FILE_CMD
                    // later cuts the server prefix off again, while REQ_GET_THUMBNAIL_CMD sends
                    // the raw location set below.
                    file.setUrl(MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetDownloadServerUrl(path));
                    file.setLocation(path);
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetLocalThumbFullPathNameByFileName(file);
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().AddFileLocation(RawFile.LocationFlags.Remote, file);
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetFileCreateTime(file);

                    if (file.getType() == RawFile.FileType.TYPE_VIDEO)
                    {
                        // Thumbnails are .bmp files in the .thumb folder of the video or photo
                        // directory, named after the file without its extension. Other file types
                        // get no thumbnail URL.
                        string url = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetDownloadServerUrl("/mnt/extsd/video/.thumb/" + MiscHelper.getFileNameNoEx(file.getName()) + ".bmp");
                        file.setThumbUrl(url);
                    }
                    else if (file.getType() == RawFile.FileType.TYPE_PHOTO)
                    {
                        string url = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetDownloadServerUrl("/mnt/extsd/photo/.thumb/" + MiscHelper.getFileNameNoEx(file.getName()) + ".bmp");
                        file.setThumbUrl(url);
                    }
                    remote_file_list.Add(file);
                }
            }
            return remote_file_list;
        }
	}
}
