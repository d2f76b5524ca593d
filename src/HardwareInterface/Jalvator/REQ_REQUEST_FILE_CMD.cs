/*
 * Handles a single-file download request. It flags the file as in transfer, checks the main and
 * download paths for an existing copy, and copies a finished download into the main path. It then
 * hands the file to RSP_REQUEST_FILE_CMD, whose queue performs the download and reports its
 * progress.
 */
using HardwareInterface;
using Utils;
using HardwareInterface.YJ;
using UnityEngine;

namespace HardwareInterface.Jalvator
{
    public class REQ_REQUEST_FILE_CMD : HardwareInterface.REQ_REQUEST_FILE_CMD
    {
        private LocalDeviceServiceBase localDeviceService
        {
            get { return HardwareInterfaceManager.Instance.GetLocalDeviceService(); }
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            // Anything other than exactly one RawFile argument is ignored. The method returns null
            // in every case, because RSP_REQUEST_FILE_CMD drives the download.
            if (inputparams.Length == 1)
            {
                RawFile file = inputparams[0] as RawFile;
                if (file != null)
                {
                    DoSend(file);
                }
            }
            return null;
        }

        private void DoSend(RawFile file)
        {
            // Marks the file as in transfer and downloading before any local checks; the branches
            // below clear the downloading flag when a copy is found.
            file.AddLocation(RawFile.LocationFlags.Transfer);
            file.setEditing(false);
            file.setDownLoad(true);
            long limitSpace = long.MaxValue;
            string downloadPath = localDeviceService.GetDonwloadPath(file.getName());
            string mediaPath = localDeviceService.GetMainPath(file.getName());
            if (System.IO.File.Exists(mediaPath))
            {
                Debug.Log(file.getName() + " has downloaded in media path!");
                file.setEditing(false);
                file.setDownLoad(false);
            }
            if (System.IO.File.Exists(downloadPath))
            {
                Debug.Log(file.getName() + " has downloaded in download path!");
                bool copyop = false;
                // A file already in the download folder is copied into the main path. The result
                // picks the success or failure text, and a failure is also logged as an error.
                if (HardwareInterfaceManager.copyFile(downloadPath, mediaPath))
                {
                    copyop = true;
                }
                else
                {
                    Debug.LogError(file.getName() + " copy to media path fail!");
                    copyop = false;
                }
                string infoMessage = string.Empty;
                if (!copyop)
                {
                    infoMessage = file.getName() + LocalizationConfig.Instance.GetStringByName("file_download_fail");
                }
                else
                {
                    infoMessage = file.getName() + LocalizationConfig.Instance.GetStringByName("file_download_success");
                }
                file.setDownLoad(false);
            }
            long currentSpace = limitSpace / 1024 / 1024;
            long currentSize = file.getSize() / 1024 / 1024;
            if (currentSpace - currentSize <= 100)
            {
                Debug.LogError("downloadfile:" + file.getName() + " TOO BIG!");
                file.setEditing(false);
                file.setDownLoad(false);
            }
            limitSpace -= file.getSize();
            // The file joins the queue of the RSP_REQUEST_FILE_CMD obtained from the remote device
            // service, and that queue downloads files one at a time.
            RSP_REQUEST_FILE_CMD cmd = HardwareInterfaceManager.Instance.GetRemoteDeviceService().GetCmd<RSP_REQUEST_FILE_CMD>();
            cmd.StartDownload(file);
        }
    }
}
