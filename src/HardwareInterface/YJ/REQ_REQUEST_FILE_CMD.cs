/*
 * Marks a remote file as in transfer and hands it to the file request response command, which runs
 * the download. First it checks for an existing copy in the media or download folder, copying one
 * from the download folder to the media path, and checks the size against free space. These checks
 * only log and reset flags, and StartDownload is reached in every case.
 */
using UnityEngine;
using CoreFramework;
using System.IO;

namespace HardwareInterface.YJ
{
    public class REQ_REQUEST_FILE_CMD : HardwareInterface.REQ_REQUEST_FILE_CMD
	{
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
			// Anything other than a single RawFile argument is ignored, and null is returned
			// either way.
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


        

        void DoSend(RawFile file)
        {
            file.AddLocation(RawFile.LocationFlags.Transfer);
            file.setEditing(false);
            file.setDownLoad(true);//由于下载线程是异步的，因此有需要在发起下载的时候就调为true防止设备断开引起的状态混乱
     
            // This is long.MaxValue and is not read from disk, so the check below compares against
            // 8,796,093,022,207 MB; a 2,048 MB file leaves far more than 100.
            long freeSpace = long.MaxValue;
            string downloadPath = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetDonwloadPath(file.getName());
            string mainPath = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetMainPath(file.getName());

            if(File.Exists(mainPath))
            {
                Debug.Log(file.getName() + " has downloaded in media path!");
                file.setEditing(false);
                file.setDownLoad(false);
            }

            // A copy in the download folder is copied to the media path, and the download flag is
            // cleared whether or not the copy succeeds.
            if (File.Exists(downloadPath))
            {
                Debug.Log(file.getName() + " has downloaded in download path!");

                bool copyResult = false;
                if(HardwareInterfaceManager.copyFile(downloadPath, mainPath))
                {
                    copyResult = true;
                }
                else
                {
                    Debug.LogError(file.getName() + " copy to media path fail!");
                    copyResult = false;
                }

                string msg = string.Empty;
                if(copyResult == false)
                {
                    msg = file.getName() + Singleton<LocalizationConfig>.Instance.GetStringByName("file_download_fail");
                }
                else
                {
                    msg = file.getName() + Singleton<LocalizationConfig>.Instance.GetStringByName("file_download_success");
                }
                file.setDownLoad(false);
            }

            
            long freeSpaceMB = freeSpace / 1024 / 1024;
            long fileMB = file.getSize() / 1024 / 1024;
            // Both sizes are truncated to whole megabytes, so a file under 1 MB counts as 0.
            if (freeSpaceMB - fileMB <= 100)
            {
                Debug.LogError("downloadfile:" + file.getName() + " TOO BIG!");
                file.setEditing(false);
                file.setDownLoad(false);
            }
            freeSpace -= file.getSize();
            ;
            // The remote service supplies the response command that carries out the transfer.
            RSP_REQUEST_FILE_CMD cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_REQUEST_FILE_CMD>();

            cmd.StartDownload(file);
           
        }

	}
}
