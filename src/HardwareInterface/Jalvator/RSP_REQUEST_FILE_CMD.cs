/*
 * Downloads requested files one at a time. StartDownload queues a file and subscribes Update to
 * the timer tick, and each tick starts the next file only while no download is running. The
 * download tool's callbacks clear that flag, update the file's location flags and report each
 * stage through SendDownloadMessage. That method fills the base command's state, progress and file
 * and then processes them.
 */
using HardwareInterface;
using System.Collections.Generic;
using Utils;
using System.Collections;
using HardwareInterface.YJ;
using UnityEngine;

namespace HardwareInterface.Jalvator
{
    public class RSP_REQUEST_FILE_CMD : HardwareInterface.RSP_REQUEST_FILE_CMD, UNDLToolCallbackListener
    {
        private LocalDeviceServiceBase localDeviceService
        {
            get { return HardwareInterfaceManager.Instance.GetLocalDeviceService(); }
        }

        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
            }
        }

        /// <summary>
        /// Set from the start of a download until its success, fail, cancel or exception callback;
        /// Update starts nothing while it is true.
        /// </summary>
        private bool _LoadingFile;

        /// <summary>
        /// Files waiting to be downloaded, kept in request order.
        /// </summary>
        private Queue<RawFile> _FileQueue = new Queue<RawFile>();

        public void StartDownload(RawFile file)
        {
            _FileQueue.Enqueue(file);
            // Removing before adding keeps a single Update subscription, however many files are
            // queued.
            TimerManager.Instance._TimerUpdateEvent.RemoveListener(Update);
            TimerManager.Instance._TimerUpdateEvent.AddListener(Update);
            SendDownloadMessage(file.getName(), ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_WAITING_START);
        }

        /// <summary>
        /// Drops queued files, clears the busy flag and unsubscribes from the tick. A download that
        /// has already started is not cancelled here.
        /// </summary>
        public override void Reset()
        {
            _LoadingFile = false;
            _FileQueue.Clear();
            TimerManager.Instance._TimerUpdateEvent.RemoveListener(Update);
        }

        private void Update()
        {
            if (_LoadingFile) return;
            if (_FileQueue.Count == 0) return;
            // A null entry is dequeued and skipped, leaving the flag clear so the next tick takes
            // the following file.
            RawFile file = _FileQueue.Dequeue();
            if (file != null)
            {
                _LoadingFile = true;
                // Every file is saved into the media folder, with its listed size passed along.
                UNDLFile infile = new UNDLFile(file.getName(), file.getUrl(), localDeviceService.GetMediaPath(string.Empty), file.getSize());
                UNDLTool.getInstance().downloadFile(infile, this);
            }
        }

        #region UNDLTool Callbacks

        /// <summary>
        /// The transfer file is looked up after CheckLocalFiles rescans. A name that is not found
        /// there still gets the success message.
        /// </summary>
        public void downloadSuccessRtn(string fileName)
        {
            localDeviceService.CheckLocalFiles();

            RawFile file = localDeviceService.GetTransferFile(fileName);
            if (file != null)
            {
                file.AddLocation(RawFile.LocationFlags.Local);
                file.RemoveLocation(RawFile.LocationFlags.Transfer);
            }
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_SUCCESS);
            _LoadingFile = false;
        }

        public void downloadFailRtn(string fileName, string error)
        {
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_FAIL);
            _LoadingFile = false;
        }

        public void downloadCancelRtn(string fileName)
        {
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_CANCEL);
            _LoadingFile = false;
        }

        public void downloadExceptionRtn(string fileName)
        {
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_FAIL);
            _LoadingFile = false;
        }

        public void downloadProgressRtn(string fileName, float progress)
        {
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_PROGRESS, progress);
        }

        public void downloadStartRtn(string fileName)
        {
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_START);
        }

        /// <summary>
        /// Unlike downloadSuccessRtn, this looks the file up among local files, updates the flags
        /// before rescanning, and leaves _LoadingFile as it is.
        /// </summary>
        public void downloadallSuccess(string fileName)
        {
            RawFile file = localDeviceService.GetLocalFile(fileName);
            if (file != null)
            {
                file.AddLocation(RawFile.LocationFlags.Local);
                file.RemoveLocation(RawFile.LocationFlags.Transfer);
            }
            localDeviceService.CheckLocalFiles();
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_SUCCESS_ALL);
        }
        #endregion

        /// <summary>
        /// Each stage sets _State and _Progress, and sets _File to the remote file with that name,
        /// which may be null; the base command then processes them. Progress is 0 except in
        /// progress reports.
        /// </summary>
        private void SendDownloadMessage(string fileName, ENUM_DOWNLOAD_STATE state, float progress = 0)
        {
            Debug.LogFormat("RSP_RequestFile: OnDownload callback:{0} progress:{1}", state, progress);
            _State = state;
            _Progress = progress;
            RawFile file = localDeviceService.GetRemoteFile(fileName);
            _File = file;

            base.ProcessRsp(null);
        }
    }
}
