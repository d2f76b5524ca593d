/*
 * Produces local JPEG thumbnails for files one at a time. Device replies and REQ_GET_THUMBNAIL_CMD
 * both feed files into a queue through getThumb, which subscribes Update to the timer manager's
 * update event. Update takes one file per tick while no load runs, and _LoadingFile keeps a second
 * load from starting until the running coroutine clears it. A thumbnail for a file not on disk is
 * fetched as a BMP and decoded by hand; a file on disk is loaded as an image. Either image is
 * drawn through the panorama board renderer, whose settings are saved and restored around the
 * draw, and the frame is written as JPEG to the file's thumbnail path.
 */
namespace HardwareInterface.LORVEVEX
{
    using UnityEngine;
    using System.Collections;
    using System.Text;
    using HardwareInterface;
    using System.Collections.Generic;
    using UnityEngine.Events;
    using System;
    using ICSharpCode.SharpZipLib.Zip;

    public class RSP_GET_THUMBNAIL_CMD : HardwareInterface.RSP_GET_THUMBNAIL_CMD
	{
        /// <summary>
        /// Set when a load coroutine starts and cleared when it ends, whether or not an image was
        /// produced. Reset also clears it.
        /// </summary>
        private bool _LoadingFile = false;
        /// <summary>
        /// Files waiting for a thumbnail. When a null entry is dequeued, Update unsubscribes
        /// itself.
        /// </summary>
        private Queue<RawFile> _FileThumbQueue = new Queue<RawFile>();

		public RSP_GET_THUMBNAIL_CMD()
			: base()
		{
		}

        /// <summary>
        /// Returns the text after the last '/' or '\'. A path with no separator, or one ending in a
        /// separator, comes back whole: '/a/b.bmp' gives 'b.bmp', and '/a/' gives '/a/'.
        /// </summary>
        string getFileNameByLocation(string location)
        {
            int lastIndex = location.LastIndexOfAny(new char[] { '/', '\\' });
            if (lastIndex >= 0 && lastIndex < location.Length - 1)
                return location.Substring(lastIndex + 1);

            return location;
        }

        public override void ProcessRsp(object rawiomsg)
		{
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                UNIOCtrlDefs.AW_cdr_get_thumbnail thumbnail = new UNIOCtrlDefs.AW_cdr_get_thumbnail(msg.getData());
                // The path field is NUL-padded in the reply, so the zeros are trimmed before the
                // name is taken.
                string filePath = System.Text.Encoding.UTF8.GetString(thumbnail.path).Trim('\0');
                string fileName = getFileNameByLocation(filePath);
                // Takes the first 16 characters of the name as the base and tries ".mp4" first,
                // then ".jpg". Names shorter than 16 characters are used whole.
                fileName = fileName.Substring(0, Math.Min(16, fileName.Length)) + ".mp4";
                RawFile _file = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFile(fileName);       //mp4

                // If no .mp4 file with that name is known, the 4-character suffix is swapped for
                // '.jpg' and the lookup runs again.
                if (_file.IsNull())
                {
                    fileName = fileName.Substring(0, fileName.Length - 4) + ".jpg";
                    _file = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFile(fileName);          //jpg
                }

                getThumb(_file);
            }

            // The base handler runs on every call, even when the message is not an IOMsg.
            base.ProcessRsp(rawiomsg);
		}

        /// <summary>
        /// Queues the file and subscribes Update. Removing the listener first keeps Update from
        /// being registered twice when several files are queued before it runs.
        /// </summary>
        public void getThumb(RawFile file)
        {
            _FileThumbQueue.Enqueue(file);
            MonoSingleton<TimerManager>.Instance._TimerUpdateEvent.RemoveListener(Update);
            MonoSingleton<TimerManager>.Instance._TimerUpdateEvent.AddListener(Update);
        }

        /// <summary>
        /// Drops queued files and unsubscribes Update. A coroutine that is already running is not
        /// stopped, so it still finishes and clears _LoadingFile.
        /// </summary>
        public override void Reset()
        {
            _LoadingFile = false;
            _FileThumbQueue.Clear();
            MonoSingleton<TimerManager>.Instance._TimerUpdateEvent.RemoveListener(Update);
        }

        // 保障一个文件在同一时间最多有一个线程在获取
        private void Update()
        {
            // While a load runs, queued files wait for later ticks.
            if (_LoadingFile) return;
            if (_FileThumbQueue.Count == 0) return;

            RawFile file = _FileThumbQueue.Dequeue();
            if (file != null)
            {
                _LoadingFile = true;
                // An existing thumbnail file is reported to the listener at once with no loading.
                // Otherwise, the source depends on whether the file exists locally.
                if (!System.IO.File.Exists(file.getThumbLocal()))
				{
					if (file.LocalExist() == false)
					{
                        MonoSingleton<TimerManager>.Instance.StartCoroutine(LoadFishEyeUrl(file));
					}
					else
					{
                        MonoSingleton<TimerManager>.Instance.StartCoroutine(LoadFishEyeLocal(file));
					}
                }
                else
                {
					if (file._ThumbnailListener != null)
					{
						file._ThumbnailListener.OnThumbnailFileReady(file.getThumbLocal());
					}
                    _LoadingFile = false;
                }
            }
            else
            {
                // A null entry unsubscribes Update even if files remain queued. Those files wait
                // until the next getThumb call subscribes it again.
                MonoSingleton<TimerManager>.Instance._TimerUpdateEvent.RemoveListener(Update);
            }
        }

        /// <summary>
        /// Downloads the thumbnail URL, or the file's location as a file URL when no thumbnail URL
        /// is set, and polls every 0.05 s until the download is done. A valid BMP is decoded into
        /// an RGB24 texture, drawn through the panorama renderer at its own size, and saved as JPEG
        /// at quality 50 for video or 25 for photo.
        /// </summary>
        private IEnumerator LoadFishEyeUrl(RawFile file)
        {
            string wwwurl = string.Empty;
            wwwurl = file.getThumbUrl();
            Debug.LogError("wwwurl: " + wwwurl);

            if (wwwurl.IsNullOrEmpty())
            {
                wwwurl = "file:///" + file.getLocation();
            }

            WWW www = new WWW(wwwurl);
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.05f);
            }
            if (string.IsNullOrEmpty(www.error) && IsValidBmp(www.bytes))
            {
				int quality = 50;
				if (file.getType() == RawFile.FileType.TYPE_VIDEO)
				{
					quality = 50;
				}
				else if (file.getType() == RawFile.FileType.TYPE_PHOTO)
				{
					quality = 25;
				}

				int originalRenderTextureWidth, originalRenderTextureHeight;
				MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetPreRenderTextureSize(out originalRenderTextureWidth, out originalRenderTextureHeight);
				PanoBoardRenderMaterialManager.EPANOTEXTUREMODE originalTextureMode = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetTextureMode();
				// The renderer's size, mode and textures are saved here so they can be restored
				// after the thumbnail frame is read.
				Texture[] originalTexutres = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.mPreTextureArr;

                // BMP pixel data follows a 54-byte header, with width and height at offsets 18 and
                // 22. For example, a 200x100 file of 60054 bytes yields 60000 pixel bytes.
                byte[] textureBytes = new byte[www.bytes.Length - 54];
                byte[] rawTextureBytes = new byte[www.bytes.Length - 54];
                Array.Copy(www.bytes, 54, textureBytes, 0, textureBytes.Length);
                int wid = BitConverter.ToInt32(www.bytes, 18);
                int heithg = BitConverter.ToInt32(www.bytes, 22);
                Debug.LogFormat("wid:{0}, height:{1}", wid, heithg);


                Texture2D texture = new Texture2D(wid, heithg, TextureFormat.RGB24, false);
                // BMP stores each pixel as BGR. Swapping bytes 0 and 2 of each triple gives the
                // RGB order that RGB24 uses.
                for (int i = 0; i < textureBytes.Length / 3; ++i)
                {
                    rawTextureBytes[i * 3] = textureBytes[i * 3 + 2];
                    rawTextureBytes[i * 3 + 1] = textureBytes[i * 3 + 1];
                    rawTextureBytes[i * 3 + 2] = textureBytes[i * 3 + 0];
                }
                // IsValidBmp already ensured that the pixel data covers at least width*height*3
                // bytes.
                texture.LoadRawTextureData(rawTextureBytes);
				texture.Apply();

                if (texture)
				{
                    MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(texture.width, texture.height);
				}

				// Draws the texture in RGB mode and reads back a frame of the same size. The
				// source texture is destroyed before the saved settings are put back.
				MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB, new Texture[] { texture });
				Texture2D _currenFrame = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetCurrentFrame(texture.width, texture.height);
				UnityEngine.Object.DestroyImmediate(texture);

				MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(originalRenderTextureWidth, originalRenderTextureHeight);
				MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(originalTextureMode, originalTexutres);

                // The JPEG is written to the same thumbnail path that Update checks, so later
                // requests for this file skip loading.
                byte[] b = _currenFrame.EncodeToJPG(quality);
                string local_thrumb_path = file.getThumbLocal();
                System.IO.File.WriteAllBytes(local_thrumb_path, b);
                UnityEngine.Object.DestroyImmediate(_currenFrame);
                if (file._ThumbnailListener != null)
                {
                    file._ThumbnailListener.OnThumbnailFileReady(local_thrumb_path);
                }
            }

            // Cleared even after a failed download or an invalid BMP, so the queue moves on
            // without a thumbnail or listener call.
            _LoadingFile = false;
        }

        /// <summary>
        /// Accepts data only when it has a full 54-byte header, positive dimensions within the
        /// largest texture size the system supports, and at least width*height*3 bytes after the
        /// header. The product is taken in long so it cannot wrap.
        /// </summary>
        private static bool IsValidBmp(byte[] data)
        {
            if (data == null || data.Length < 54)
                return false;
            int width = BitConverter.ToInt32(data, 18);
            int height = BitConverter.ToInt32(data, 22);
            if (width <= 0 || height <= 0 || width > SystemInfo.maxTextureSize || height > SystemInfo.maxTextureSize)
                return false;
            return (long)width * height * 3 <= data.Length - 54;
        }

		/// <summary>
		/// Loads the image of a file that exists locally: the thumbnail URL for video, the file URL
		/// for photo, or a file URL of its location when neither is set. Unity decodes the image,
		/// and the frame is drawn at a fraction of the image size and then saved as JPEG.
		/// </summary>
		private IEnumerator LoadFishEyeLocal(RawFile file)
		{
			string wwwurl = string.Empty;
			if (file.getType() == RawFile.FileType.TYPE_VIDEO)
				wwwurl = file.getThumbUrl();
			else if (file.getType() == RawFile.FileType.TYPE_PHOTO)
				wwwurl = file.getUrl();

            Debug.LogError("file: " + file.getLocation());
            Debug.LogError("wwwurl: " + wwwurl);
			if (wwwurl.IsNullOrEmpty())
			{
				wwwurl = "file:///" + file.getLocation();
			}

			WWW www = new WWW(wwwurl);
			while (!www.isDone)
			{
				yield return new WaitForSeconds(0.05f);
			}
			if (string.IsNullOrEmpty(www.error))
			{
				int quality = 50;
				// For example, a 3000x1500 photo is drawn at 1000x500 (ratio 3), and a 1920x960
				// video thumbnail at 960x480 (ratio 2). Other file types keep ratio 3 and quality
				// 50.
				int samplingRatio = 3;
				if (file.getType() == RawFile.FileType.TYPE_VIDEO)
				{
					quality = 50;
					samplingRatio = 2;
				}
				else if (file.getType() == RawFile.FileType.TYPE_PHOTO)
				{
					quality = 25;
					samplingRatio = 3;
				}

				int originalRenderTextureWidth, originalRenderTextureHeight;
				MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetPreRenderTextureSize(out originalRenderTextureWidth, out originalRenderTextureHeight);
				PanoBoardRenderMaterialManager.EPANOTEXTUREMODE originalTextureMode = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetTextureMode();
				Texture[] originalTexutres = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.mPreTextureArr;

				// LoadImageIntoTexture resizes this 1x1 placeholder to the size of the decoded
				// image.
				Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, true);
				www.LoadImageIntoTexture(texture);
				if (texture)
                    MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(texture.width / samplingRatio, texture.height / samplingRatio);

				MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB, new Texture[] { texture });
				Texture2D _currenFrame = MonoSingleton<PanoBoardRenderMaterialManager>.Instance.GetCurrentFrame(texture.width / samplingRatio, texture.height / samplingRatio);
				UnityEngine.Object.DestroyImmediate(texture);

				MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(originalRenderTextureWidth, originalRenderTextureHeight);
				MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(originalTextureMode, originalTexutres);

				byte[] b = _currenFrame.EncodeToJPG(quality);
				string local_thrumb_path = file.getThumbLocal();
				System.IO.File.WriteAllBytes(local_thrumb_path, b);
				UnityEngine.Object.DestroyImmediate(_currenFrame);
				if (file._ThumbnailListener != null)
				{
					file._ThumbnailListener.OnThumbnailFileReady(local_thrumb_path);
				}
			}
			// Cleared whether or not the load succeeded, so the next queued file can start.
			_LoadingFile = false;
		}
	}
}
