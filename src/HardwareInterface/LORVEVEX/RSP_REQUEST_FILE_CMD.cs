/*
 * Receives UNDLTool download callbacks for files started by REQ_REQUEST_FILE_CMD and turns each
 * one into a download state notice. ProcessRsp does nothing with device replies. Every callback
 * sets _State, _Progress and _File, then calls the base ProcessRsp with null, so listeners read
 * the state from those fields. Successful downloads also rescan local files and move the file's
 * flag from Transfer to Local.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using HardwareInterface;
    using Newtonsoft.Json;

    public class RSP_REQUEST_FILE_CMD : HardwareInterface.RSP_REQUEST_FILE_CMD, UNDLToolCallbackListener
	{
		public RSP_REQUEST_FILE_CMD()
			: base()
		{
		}

        public override void ProcessRsp(object rawiomsg)
		{
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
            }
        }

        #region 实现UNDLToolCallbackListener接口

        public void downloadSuccessRtn(string fileName)
        {
            // The local files are rescanned before the lookup so the new download is known to the
            // service.
            MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();

            // The file is looked up among transfer files, matching the Transfer flag that DoSend
            // set.
            RawFile file = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetTransferFile(fileName);
            if (file != null)
            {
                file.AddLocation(RawFile.LocationFlags.Local);
                file.RemoveLocation(RawFile.LocationFlags.Transfer);
            }

            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_SUCCESS);
        }

        /// <summary>
        /// Failures and exceptions both report TAG_DOWNLOAD_FAIL, and the error text is not passed
        /// on.
        /// </summary>
        public void downloadFailRtn(string fileName, string error)
        {
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_FAIL);
        }

        public void downloadCancelRtn(string fileName)
        {
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_CANCEL);
        }

        public void downloadExceptionRtn(string fileName)
        {
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_FAIL);
        }

        public void downloadProgressRtn(string fileName, float progress)
        {
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_PROGRESS, progress);
        }

        public void downloadStartRtn(string fileName)
        {
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_START);
        }

        public void downloadallSuccess(string fileName)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();

            // Unlike downloadSuccessRtn, this looks the file up among local files after the
            // rescan.
            RawFile file = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetLocalFile(fileName);
            if (file != null)
            {
                file.AddLocation(RawFile.LocationFlags.Local);
                file.RemoveLocation(RawFile.LocationFlags.Transfer);
            }
            SendDownloadMessage(fileName, ENUM_DOWNLOAD_STATE.TAG_DOWNLOAD_SUCCESS_ALL);
        }

        /// <summary>
        /// Shared tail of every callback. _File comes from the remote file list rather than the
        /// transfer list, and progress stays 0 for states that carry none.
        /// </summary>
        private void SendDownloadMessage(string fileName, ENUM_DOWNLOAD_STATE state, float progress = 0)
        {
            _State = state;
            _Progress = progress;
            RawFile file = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetRemoteFile(fileName);
            _File = file;
            base.ProcessRsp(null);
        }

        #endregion
	}
}
