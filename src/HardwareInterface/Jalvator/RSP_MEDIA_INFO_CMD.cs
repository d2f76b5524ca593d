/*
 * Turns a media-info reply about the video in NOTIFICATION_CMD.currentVideoUrl into a remote
 * RawFile. For a normal video it starts the download, with itself as listener, and shows a
 * cancellable progress view. For any other kind it prompts about a new urgent video and marks the
 * file unread. On success the file is flagged local, local files are rescanned and a thumbnail is
 * made from the MP4.
 */
using System.Collections;
using CoreFramework;
using UnityEngine;
using HardwareInterface;

namespace HardwareInterface.Jalvator
{
    public class RSP_MEDIA_INFO_CMD : HardwareCommandBase, UNDLToolCallbackListener
    {
        public RSP_MEDIA_INFO_CMD()
            : base()
        {
        }

        /// <summary>
        /// Replaced by each reply and used by downloadSuccessRtn.
        /// </summary>
        private RawFile downloadedFile;

        private LocalDeviceServiceBase localService
        {
            get { return HardwareInterfaceManager.Instance.GetLocalDeviceService(); }
        }

        protected sealed override void SendMessage()
        {
            Message.Send(this);
        }

        public override void ProcessRsp(object data)
        {
            MediaInfo.Load((string)data);

            string url = NOTIFICATION_CMD.currentVideoUrl;
            // int.Parse throws if the size text is not a whole number within Int32 range, for
            // example a size above 2147483647.
            int size = int.Parse(MediaInfo.instance.size);
            string date = MediaInfo.instance.date;

            ABDevFileInfo fileInfo = new ABDevFileInfo();
            // The device path serves as the name. ConvertToRawFile runs without the event flag and
            // fills name by reference.
            fileInfo.name = url;
            fileInfo.len = size.ToString();
            fileInfo.datetime = date;
            string name = string.Empty;
            downloadedFile = fileInfo.ConvertToRawFile(false, ref name);
            string urlPath = JalvatorService.baseUrl + NOTIFICATION_CMD.currentVideoUrl;

            downloadedFile.setUrl(urlPath);
            downloadedFile.setLocation(localService.GetMediaPath(downloadedFile.getName()));
            localService.AddFileLocation(RawFile.LocationFlags.Remote, downloadedFile);

            // The kind comes from the static field that REQ_MEDIA_INFO_CMD.CreateMsg set for the
            // latest request.
            if (REQ_MEDIA_INFO_CMD.specialVideoType == SpecialVideoType.Normal)
            {
                UNDLTool.getInstance().downloadFile(new UNDLFile(downloadedFile.getName(), downloadedFile.getUrl(), localService.GetMediaPath(string.Empty), size), this);
                PIConfirmMessageViewManager.Instance.Close();
                // Replaces any open view with a progress view whose cancel action stops the
                // download. downloadProgressRtn updates its title and downloadSuccessRtn closes
                // it.
                PIConfirmMessageViewManager.Instance.Show(LocalizationConfig.Instance.GetStringByName("file_opt_download"), null, () =>
                {
                    UNDLTool.getInstance().CancelDownload();
                }, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
            else
            {
                // Confirming opens the remote event view through DelayShowRemoteEvent and
                // declining does nothing; the file is marked unread in both cases.
                PIConfirmMessageViewManager.Instance.ShowWithDescription("有新的紧急视频！是否观看？", string.Format("时间：{0}  名称：{1}", downloadedFile.getCreateTimeDayString(), downloadedFile.getName()), () =>
                {
                    TimerManager.Instance.StartCoroutine(DelayShowRemoteEvent());
                }, () => { });
                SetUnread(downloadedFile.getName(), true);
                Debug.LogFormat("set Unread: {0}", downloadedFile.getName());
            }
        }

        /// <summary>
        /// Shows the file system first and asks for the remote event view one second later.
        /// </summary>
        IEnumerator DelayShowRemoteEvent()
        {
            Message.Send<V2V_Show_FileSystem>(null);
            yield return new WaitForSeconds(1f);
            Debug.LogFormat("showRemoteEventView!!!!!!!!!!!!!!!!");
            Message.Send<N2C_ShowRemoteEventView>(null);
        }

        #region UNDLTool Callbacks

        public void downloadFailRtn(string fileName, string error)
        {
        }

        public void downloadCancelRtn(string fileName)
        {
        }

        public void downloadStartRtn(string fileName)
        {
        }

        public void downloadallSuccess(string fileName)
        {
        }

        public void downloadExceptionRtn(string fileName)
        {
        }

        /// <summary>
        /// The title shows a whole percentage, so progress 0.456 gives 45.
        /// </summary>
        public void downloadProgressRtn(string filename, float progress)
        {
            PIConfirmMessageViewManager.Instance.SetTitle(string.Format(LocalizationConfig.Instance.GetStringByName("file_downloading_in_progress"), (int)(progress * 100)));
        }

        /// <summary>
        /// Map data is recorded only when TimeSpaceManager.IsWriteFile is set. The file's flags
        /// change from remote and transfer to local before the rescan, and the thumbnail is
        /// rendered from the file's local location.
        /// </summary>
        public void downloadSuccessRtn(string filename)
        {
            Debug.Log("RSP_MEDIA_INFO_CMD ---> download complete: " + filename);
            TimeSpaceRecord.VideoInfo = filename;
            if (TimeSpaceManager.IsWriteFile)
            {
                TimeSpaceRecord.instance.MapDataRecord();
            }
            PIConfirmMessageViewManager.Instance.Close();
            Utils.LogTimeElapsed(string.Empty);
            downloadedFile.AddLocation(RawFile.LocationFlags.Local);
            downloadedFile.RemoveLocation(RawFile.LocationFlags.Transfer);
            downloadedFile.RemoveLocation(RawFile.LocationFlags.Remote);
            localService.CheckLocalFiles();
            UNJni.UnityMp4ToImage(downloadedFile.getLocation(), downloadedFile.getThumbLocal());
        }
        #endregion

        /// <summary>
        /// Unread state is kept in PlayerPrefs under the file name itself. A value of 1 means
        /// unread, and a name that was never stored reads 0, which means not unread.
        /// </summary>
        public static bool CheckUnread(string filename)
        {
            return PlayerPrefs.GetInt(filename, 0) == 1;
        }

        public static void SetUnread(string filename, bool unread)
        {
            PlayerPrefs.SetInt(filename, unread ? 1 : 0);
        }
    }
}
