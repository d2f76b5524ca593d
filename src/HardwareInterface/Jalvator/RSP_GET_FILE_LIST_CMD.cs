/*
 * Handles each reply of a file-list scan, using REQ_GET_FILE_LIST_CMD.state to tell what the reply
 * is. Directory-change replies are only acknowledged. The record-folder listing queues a
 * change-directory and list pair for each subfolder. Listings of the DCIM, event and
 * record-subfolder folders become RawFiles that are registered as remote and then passed to the
 * base handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HardwareInterface.Jalvator
{
    public class RSP_GET_FILE_LIST_CMD : HardwareInterface.RSP_GET_FILE_LIST_CMD
    {
        private string lsOption = "-S -D";

        private LocalDeviceServiceBase localDeviceService
        {
            get { return HardwareInterfaceManager.Instance.GetLocalDeviceService(); }
        }

        /// <summary>
        /// Folder of the record subfolder whose listing comes next; used to build file URLs while
        /// parsing LS_REC_SUB replies.
        /// </summary>
        private string currentRECSubDir;

        public override void ProcessRsp(object data)
        {
            // Runs before the state check, so a directory-change acknowledgement also clears the
            // queue's hold state.
            REQ_GET_FILE_LIST_CMD.coroutineQueue.ClearHoldState();
            if (REQ_GET_FILE_LIST_CMD.state == REQ_GET_FILE_LIST_CMD.State.CD)
            {
                return;
            }

            // Each record-subfolder listing clears the busy flag set by REQ_GET_FILE_LIST_CMD and
            // closes the warning view it showed.
            if (REQ_GET_FILE_LIST_CMD.state == REQ_GET_FILE_LIST_CMD.State.LS_REC_SUB)
            {
                JalvatorService.isReqFileList = false;
                PIConfirmMessageViewManager.Instance.Close();
            }

            string jsonFileListStr = FormatFileInfoArray((string)data);
            Response_FileList.Load(jsonFileListStr);

            // Record-folder entries are treated as subfolders. For two entries A and B, four
            // requests are queued: a CD to DEV_REC_DIR+A, an LS, a CD to DEV_REC_DIR+B, and an LS.
            if (REQ_GET_FILE_LIST_CMD.state == REQ_GET_FILE_LIST_CMD.State.LS_REC)
            {
                ABDevFileInfo[] records = Response_FileList.instance.listing;
                for (int i = 0; i < records.Length; i++)
                {
                    currentRECSubDir = JalvatorService.DEV_REC_DIR + records[i].name;
                    // The loop leaves currentRECSubDir on the last entry. Each queued CD step
                    // therefore sets it back to its own folder from this per-iteration copy before
                    // the following listing is parsed.
                    string subDir = currentRECSubDir;
                    REQ_GET_FILE_LIST_CMD.SendCmdWithPrePostToDev(null, () =>
                    {
                        REQ_GET_FILE_LIST_CMD.state = REQ_GET_FILE_LIST_CMD.State.CD;
                        currentRECSubDir = subDir;
                    }, null, JalvatorType.REQ_CD, subDir);

                    REQ_GET_FILE_LIST_CMD.SendCmdWithPrePostToDev(null, () =>
                    {
                        REQ_GET_FILE_LIST_CMD.state = REQ_GET_FILE_LIST_CMD.State.LS_REC_SUB;
                    }, null, JalvatorType.REQ_LS, lsOption);
                }
            }
            else
            {
                ABDevFileInfo[] files = Response_FileList.instance.listing;
                List<RawFile> fileList = ParseStringToRawFileList(files, REQ_GET_FILE_LIST_CMD.state);
                if (REQ_GET_FILE_LIST_CMD.state == REQ_GET_FILE_LIST_CMD.State.LS_REC_SUB)
                {
                    Debug.LogFormat("filelist count:{0}", localDeviceService._FilesStateShot.Count);
                }
                // Each folder comes in its own reply, so each one refreshes the camera's list.
                HardwareInterfaceManager.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView = true;
                base.ProcessRsp(null);
            }
        }
        
        private List<RawFile> ParseStringToRawFileList(ABDevFileInfo[] abfilelist, REQ_GET_FILE_LIST_CMD.State state)
        {
            List<RawFile> rawFileList = new List<RawFile>();
            for (int i = 0; i < abfilelist.Length; ++i)
            {
                string fileName = string.Empty;
                // LS_EVENT listings are converted with the event flag set. fileName is filled by
                // reference and used for the URL below.
                RawFile file = abfilelist[i].ConvertToRawFile(state == REQ_GET_FILE_LIST_CMD.State.LS_EVENT, ref fileName);
                string devDir = JalvatorService.DEV_DCIM_DIR;
                // The directory depends on the state: LS_DCIM uses the DCIM folder, LS_REC_SUB
                // uses the current subfolder, and any other state uses the event folder.
                if (state != REQ_GET_FILE_LIST_CMD.State.LS_DCIM)
                {
                    devDir = state == REQ_GET_FILE_LIST_CMD.State.LS_REC_SUB ? currentRECSubDir : JalvatorService.DEV_EVENT_DIR;
                }
                string urlPath = string.Format("{0}{1}{2}", JalvatorService.baseUrl, devDir, fileName);
                file.setUrl(urlPath);
                file.setLocation(localDeviceService.GetMediaPath(file.getName()));
                localDeviceService.AddFileLocation(RawFile.LocationFlags.Remote, file);
                rawFileList.Add(file);
            }
            return rawFileList;
        }

        private string FormatFileInfoArray(string json)
        {
            // A reply containing [] is returned unchanged as an empty listing.
            if (json.Contains("[]"))
            {
                return json;
            }
            // Each entry is rewritten from the text after [{ onward, so {"a.mp4":"1024 bytes|T"}
            // becomes {"name":"a.mp4","len":"1024","datetime":"T"}. If there is no [{, IndexOf
            // returns -1 and Substring throws.
            int startIndex = json.IndexOf("[{");
            string format = json.Substring(startIndex);
            format = format.Replace(":\"", ",\"len\":\"");
            format = format.Replace("{", "{\"name\":");
            format = format.Replace(" bytes", string.Empty);
            format = format.Replace("|", "\",\"datetime\":\"");

            return "{\"listing\":" + format;
        }
    }
}
