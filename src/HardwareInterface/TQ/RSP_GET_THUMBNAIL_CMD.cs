using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace HardwareInterface.TQ
{
    // Fetches the camera's own JPG thumbnails (the thumb URL the file list sets) one at a time over HTTP,
    // saves them as the file's local thumbnail and reports it. TQ shows video RAW, so the JPG is kept as it is.
    public class RSP_GET_THUMBNAIL_CMD : HardwareInterface.RSP_GET_THUMBNAIL_CMD
    {
        bool _LoadingFile;
        Queue<RawFile> _FileThumbQueue = new Queue<RawFile>();

        public void getThumb(RawFile file)
        {
            _FileThumbQueue.Enqueue(file);
            // Removed first so repeated calls never register Update twice.
            MonoSingleton<TimerManager>.Instance._TimerUpdateEvent.RemoveListener(Update);
            MonoSingleton<TimerManager>.Instance._TimerUpdateEvent.AddListener(Update);
        }

        public override void Reset()
        {
            _LoadingFile = false;
            _FileThumbQueue.Clear();
            MonoSingleton<TimerManager>.Instance._TimerUpdateEvent.RemoveListener(Update);
        }

        void Update()
        {
            if (_LoadingFile || _FileThumbQueue.Count == 0)
                return;
            RawFile file = _FileThumbQueue.Dequeue();
            if (file == null)
            {
                MonoSingleton<TimerManager>.Instance._TimerUpdateEvent.RemoveListener(Update);
                return;
            }
            if (File.Exists(file.getThumbLocal()))
            {
                Report(file);
                return;
            }
            _LoadingFile = true;
            MonoSingleton<TimerManager>.Instance.StartCoroutine(Load(file));
        }

        IEnumerator Load(RawFile file)
        {
            string url = file.getThumbUrl();
            if (string.IsNullOrEmpty(url))
            {
                url = "file:///" + file.getLocation();
            }
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.05f);
            }
            if (string.IsNullOrEmpty(www.error))
            {
                File.WriteAllBytes(file.getThumbLocal(), www.bytes);
                Report(file);
            }
            else
            {
                Debug.LogWarning("thumbnail " + url + ": " + www.error);
            }
            // Cleared on failure too, so the queue keeps moving.
            _LoadingFile = false;
        }

        static void Report(RawFile file)
        {
            if (file._ThumbnailListener != null)
            {
                file._ThumbnailListener.OnThumbnailFileReady(file.getThumbLocal());
            }
        }
    }
}
