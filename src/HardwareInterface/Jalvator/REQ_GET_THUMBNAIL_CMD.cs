/*
 * Fetches a file's thumbnail from the camera unless a local copy already exists, in which case the
 * file's listener is told at once. Requests go through a static queue. The pre step opens the data
 * client on the download path and records the file and path in static fields.
 * RSP_GET_THUMBNAIL_CMD reads those fields when the reply ends the transfer.
 */
using HardwareInterface;
using System.IO;
using Utils;
using System;
using UnityEngine;

namespace HardwareInterface.Jalvator
{
    public class REQ_GET_THUMBNAIL_CMD : HardwareInterface.REQ_GET_THUMBNAIL_CMD
    {
        /// <summary>
        /// Written in the queued pre step and read by RSP_GET_THUMBNAIL_CMD, so they hold only one
        /// request's values at a time.
        /// </summary>
        public static RawFile currentReqFile;
        public static string currentThumbDLPathName;
        private static CoroutineQueue _coroutineQueue;

        private LocalDeviceServiceBase localDeviceService
        {
            get { return HardwareInterfaceManager.Instance.GetLocalDeviceService(); }
        }

        public static CoroutineQueue coroutineQueue
        {
            get
            {
                if (_coroutineQueue == null)
                {
                    _coroutineQueue = new CoroutineQueue(TimerManager.Instance);
                }
                return _coroutineQueue;
            }
        }

        public static void SendCmdWithPrePostToDev(Action pre, Action afterPayload, Action post, JalvatorType msgid, params string[] args)
        {
            coroutineQueue.Enqueue(msgid.ToString(), () =>
            {
                JalvatorService.instance.Send(JalvatorMsg.CreateReqMsg(msgid, args));
            },
            pre, afterPayload, post);
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            RawFile file = (RawFile)inputparams[0];
            if (!File.Exists(file.getThumbLocal()))
            {
                bool photo = file.getType() == RawFile.FileType.TYPE_PHOTO;
                // Photos are saved straight to the thumbnail path. For videos a .h264 file is
                // fetched instead, and RSP_GET_THUMBNAIL_CMD converts it into the thumbnail and
                // then deletes it.
                string thumbDLPath = photo ? file.getThumbLocal() : GetFileThumbDLName(file);
                string urlSubPath = string.Empty;
                try
                {
                    // Strips the base URL and escapes slashes, so baseUrl + "DCIM/a.jpg" gives
                    // DCIM\/a.jpg. A URL shorter than baseUrl makes Substring throw; the catch
                    // below logs it without queuing a request or calling the listener.
                    urlSubPath = file.getUrl().Substring(JalvatorService.baseUrl.Length);
                    urlSubPath = urlSubPath.Replace("/", "\\/");

                    SendCmdWithPrePostToDev(() =>
                    {
                        JalvatorService.instance.datClient.StartReceive(thumbDLPath);
                        currentReqFile = file;
                        currentThumbDLPathName = thumbDLPath;
                    }, null, null, JalvatorType.REQ_GET_THUMB, photo ? "thumb" : "idr", urlSubPath);
                }
                catch (Exception e)
                {
                    Debug.LogFormat("GetThumb Error: {0} file:{1} url:{2} ", e.Message, file.getName(), file.getUrl());
                }
            }
            else if (file._ThumbnailListener != null)
            {
                file._ThumbnailListener.OnThumbnailFileReady(file.getThumbLocal());
            }
            return null;
        }

        /// <summary>
        /// For example, clip.mp4 maps to the thumbnail-path entry for clip.h264.
        /// </summary>
        private string GetFileThumbDLName(RawFile file)
        {
            return localDeviceService.GetThumbPath(Path.GetFileNameWithoutExtension(file.getName()) + ".h264");
        }
    }
}
