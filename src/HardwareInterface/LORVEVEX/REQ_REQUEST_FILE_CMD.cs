/*
 * Starts a file download from the device. CreateMsg accepts exactly one RawFile parameter, hands
 * it to DoSend and always returns null, so no device message is built. The transfer runs through
 * UNDLTool, with RSP_REQUEST_FILE_CMD as its callback listener. DoSend marks the file as in
 * transfer, checks for copies already on disk, and then queues the download into the media path.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using HardwareInterface;
    using Newtonsoft.Json;

    public class REQ_REQUEST_FILE_CMD : HardwareInterface.REQ_REQUEST_FILE_CMD
	{
        public REQ_REQUEST_FILE_CMD()
            : base()
        {
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
			if (inputparams.Length == 1)
			{
                RawFile inputfile = inputparams[0] as RawFile;
                if (inputfile != null)
                {
                    DoSend(inputfile);
                }
			}

			return null;
		}

        private void DoSend(RawFile file)
		{
            // The Transfer flag lets RSP_REQUEST_FILE_CMD find the file through GetTransferFile
            // when the download succeeds, where the flag is swapped for Local.
            file.AddLocation(RawFile.LocationFlags.Transfer);

			file.setEditing(false);
            file.setDownLoad(true);

            long freeLocalSize = long.MaxValue;

			string mediafilepath = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetDonwloadPath(file.getName());
			string droidmediafilepath = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetMainPath(file.getName());

			// A copy already in the main path only clears the editing and download flags, and the
			// download below still starts.
			if (System.IO.File.Exists(droidmediafilepath))
			{
				Debug.Log(file.getName() + " has downloaded in media path!");
				file.setEditing(false);
				file.setDownLoad(false);
			}

			if (System.IO.File.Exists(mediafilepath))
			{
				Debug.Log(file.getName() + " has downloaded in download path!");

				bool copysuccess = false;
                // A copy found in the download path is copied to the main path, and the localized
                // notice text is chosen by the copy result.
                if (HardwareInterfaceManager.copyFile(mediafilepath, droidmediafilepath))
				{
					copysuccess = true;
				}
				else
				{
                    Debug.LogError(file.getName() + " copy to media path fail!");
					copysuccess = false;
				}

				string notice = string.Empty;
				if (!copysuccess)
				{
					notice = file.getName() + Singleton<LocalizationConfig>.Instance.GetStringByName("file_download_fail");
				}
				else
				{
					notice = file.getName() + Singleton<LocalizationConfig>.Instance.GetStringByName("file_download_success");
				}
                file.setDownLoad(false);
			}

			long freeSizeMB = freeLocalSize / 1024 / 1024;
			long fileSizeMB = file.getSize() / 1024 / 1024;
			// Sizes are compared in whole megabytes, rounding down. For example, 150 MB free and a
			// 60 MB file leave 90, which counts as too big.
			if (freeSizeMB - fileSizeMB <= 100)
			{
				Debug.LogError("downloadfile:" + file.getName() + " TOO BIG!");
				file.setEditing(false);
                file.setDownLoad(false);
			}
			freeLocalSize -= file.getSize();


			// The target directory is the media path (GetMediaPath with an empty name), and the
			// file's known size is passed along.
			UNDLFile _dlfile = new UNDLFile(file.getName(), file.getUrl(), MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetMediaPath(string.Empty), file.getSize());
			Debug.Log("specified DLFile ->" + file.toString());

            RSP_REQUEST_FILE_CMD cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_REQUEST_FILE_CMD>();
            // Progress and results come back through the listener methods of the
            // RSP_REQUEST_FILE_CMD instance taken from the remote device service.
            UNDLTool.getInstance().downloadFile(_dlfile, cmd);
        }
	}
}
