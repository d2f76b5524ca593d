/*
 * Makes thumbnails one file at a time. getThumb queues a RawFile and hooks Update onto the
 * TimerManager's update event, and Update starts no new load while _LoadingFile is set. If a
 * file's local thumbnail already exists, its listener is told at once. Otherwise LoadFishEye
 * downloads the image, renders it through the panorama renderer at reduced size, saves it as JPEG
 * and notifies the listener. Reset drops the queue and unhooks Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CoreFramework;

namespace HardwareInterface.YJ
{
	public class RSP_GET_THUMBNAIL_CMD : HardwareInterface.RSP_GET_THUMBNAIL_CMD
    {
        /// <summary>
        /// True while a coroutine load runs; it is cleared when the load ends, with or without
        /// error.
        /// </summary>
        bool _LoadingFile;
        Queue<RawFile> _FileThumbQueue = new Queue<RawFile>();
       
		public override void ProcessRsp(object rawiomsg)
        {
		}

        public void getThumb(RawFile file)
        {
            _FileThumbQueue.Enqueue(file);
            // Removing before adding keeps one registration however many files are queued.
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
            // The listener stays hooked while idle, so Update keeps checking an empty queue each
            // time the event fires.
            if (_LoadingFile)
                return;
            if (_FileThumbQueue.Count == 0)
                return;
            RawFile needLoadFile = _FileThumbQueue.Dequeue();
            if (needLoadFile != null)
            {
                _LoadingFile = true;

                if (!File.Exists(needLoadFile.getThumbLocal()))
                {
                    MonoSingleton<TimerManager>.Instance.StartCoroutine(LoadFishEye(needLoadFile));
                }
                else
                {
                    if (needLoadFile._ThumbnailListener != null)
                    {
                        needLoadFile._ThumbnailListener.OnThumbnailFileReady(needLoadFile.getThumbLocal());
                    }
                    _LoadingFile = false;
                }
            }
            else
            {
                // A null entry, as queued when the argument was not a RawFile, unhooks Update; any
                // files still queued wait for the next getThumb.
                MonoSingleton<TimerManager>.Instance._TimerUpdateEvent.RemoveListener(Update);
            }
        }

        IEnumerator LoadFishEye(RawFile file)
        {
            string wwwurl = string.Empty;
            if (file.getType() == RawFile.FileType.TYPE_VIDEO)
            {
                wwwurl = file.getThumbUrl();
            }
            else if (file.getType() == RawFile.FileType.TYPE_PHOTO)
            {
                wwwurl = file.getUrl();
            }
            if (wwwurl.IsNullOrEmpty())
            {
                wwwurl = @"file:///" + file.getLocation();
            }

            WWW www = new WWW(wwwurl);

            // Checks for completion every 0.05 seconds.
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.05f);
            }

            if (string.IsNullOrEmpty(www.error))
            {
                // scale is the JPEG quality and divide the size reduction: video 50 and 2, photo
                // 25 and 3, other types 50 and 3. A 3840x1920 photo renders to 1280x640 at quality
                // 25.
                int scale = 50, divide = 3;

                if(file.getType() == RawFile.FileType.TYPE_VIDEO)
                {
                    scale = 50;
                    divide = 2;
                }
                else if(file.getType() == RawFile.FileType.TYPE_PHOTO)
                {
                    scale = 25;
                    divide = 3;
                }
                int pretexturewidth, pretextureheight;
                // The renderer's size, mode and textures are saved here and restored after the
                // capture, leaving the live view as it was.
                MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetPreRenderTextureSize(out pretexturewidth, out pretextureheight);
                PanoBoardRenderMaterialManager.EPANOTEXTUREMODE lastmode = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetTextureMode();
                Texture[] pretexture = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.mPreTextureArr;
                Texture2D newtexture = new Texture2D(1, 1, TextureFormat.RGB24, true);
                www.LoadImageIntoTexture(newtexture);
                if (newtexture)
                {
                    MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(newtexture.width / divide, newtexture.height / divide);
                }
                MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB, newtexture);
                Texture2D newimage = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetCurrentFrame(newtexture.width / divide, newtexture.height / divide);
                Object.DestroyImmediate(newtexture);
                MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(pretexturewidth, pretextureheight);
                MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(lastmode, pretexture);

                byte[] bytes = newimage.EncodeToJPG(scale);
                string path = file.getThumbLocal();
                File.WriteAllBytes(path, bytes);
                Object.DestroyImmediate(newimage);
                if (file._ThumbnailListener != null)
                {
                    file._ThumbnailListener.OnThumbnailFileReady(path);
                }
            }
            // Also reached on a download error, so a failed load skips the listener but frees the
            // queue for the next file.
            _LoadingFile = false;
        }
	}
}
