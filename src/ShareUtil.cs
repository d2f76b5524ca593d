/*
 * Shares a RawFile in two ways: uploading it and passing the returned link to a UMeng share, or
 * preparing a local cache copy and handing it to the native share sheet. The internal path hashes
 * the file, and for videos it briefly unloads the player to do so. It then starts
 * PISectionUploadManager.StartUpload with the path and hash, and that callback finishes the share.
 * The abroad path keeps the target platform and file in fields. A video may then need spatial
 * metadata inserted first, in which case sharing resumes only after SpatMetaGenerator raises its
 * event. That event only sets a flag, and Update turns the flag into a coroutine that saves the
 * cache file to the gallery and then shares it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;
using HardwareInterface;
using System.Security.Cryptography;
using UnityEngine.Networking;
using HardwareInterface.USB;
using CoreFramework;

public class ShareUtil : MonoSingleton<ShareUtil>
{
	static int index = 0;
	/// <summary>
	/// Hex MD5 of the file being uploaded, written by ShareToInternal just before StartUpload; null
	/// means hashing threw, and then no upload is started.
	/// </summary>
	private string md5;

	/// <summary>
	/// Upload request polled each FixedUpdate for its progress; it must be non-null whenever
	/// uploading or abortInUpdate is true, since both paths dereference it.
	/// </summary>
	UnityWebRequest uploadwww;
	bool uploading = false;

	/// <summary>
	/// abortInUpdate asks for an abort that the next FixedUpdate carries out; that step also sets
	/// isAbort and clears uploading.
	/// </summary>
	bool abortInUpdate = false;
	bool isAbort = false;

	/// <summary>
	/// Written by the SpatMetaGenerator event handler and consumed in Update, so the follow-up
	/// coroutine is started from this component's own update loop rather than inside the event
	/// call.
	/// </summary>
	bool spatMetaCreatedFlag;

	/// <summary>
	/// Target of the latest ShareToAbroadPlatform call, read later by OnSpatMetaCreatedInner and
	/// OnNativeShare; a new share started before the previous one finishes replaces both.
	/// </summary>
	Platform abroadPlatform;
	RawFile abroadFile;
	/// <summary>
	/// Subscription lives only while the component is enabled; OnDisable removes the same handler,
	/// so events raised while disabled are not seen.
	/// </summary>
	void OnEnable()
	{
		Debug.LogFormat("ShareUtils Add OnSpatMetaCreated");
		SpatMetaGenerator.OnSpatMetaInfoCreated+=OnSpatMetaCreated;

	}
	void OnDisable()
	{
		Debug.LogFormat("ShareUtils remove OnSpatMetaCreated");
		SpatMetaGenerator.OnSpatMetaInfoCreated-=OnSpatMetaCreated;
	}

	void Update()
	{
		if(spatMetaCreatedFlag)
		{
			spatMetaCreatedFlag = false;
			Debug.LogFormat("update Flag");
			StartCoroutine(OnSpatMetaCreatedInner());
		}
	}
	/// <summary>
	/// The abort check runs first and clears uploading, so the progress title below isn't written
	/// over the aborting message in the same step.
	/// </summary>
	void FixedUpdate()
	{
        if (abortInUpdate)
        {
			abortInUpdate = false;
			isAbort = true;
            uploading = false;
            uploadwww.Abort();
            PIConfirmMessageViewManager.Instance.Show(LocalizationConfig.Instance.GetStringByName("view_warning_share_aborting"),null,null,10,PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE,PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
        }

		if(uploading)
		{
			// uploadProgress goes from 0 to 1 and is passed raw to the localized format, e.g. 0.5
			// at half way; once it reaches 1 the title stops changing.
			if (uploadwww.uploadProgress < 1)
			{
                PIConfirmMessageViewManager.Instance.SetTitle(string.Format(LocalizationConfig.Instance.GetStringByName("view_warning_upload_resource"),uploadwww.uploadProgress));
            }
        } 
	}

    void OnApplicationFocus(bool focus)
    {
        if(focus)
        {
            PIConfirmMessageViewManager.Instance.Close();
        }
    }

    public void ShareToInternalPlatform(Platform platform, RawFile file, string title, string thumbPathName = "", Social.ShareDelegate callback = null)
    {
		StartCoroutine(ShareToInternal(platform,file,title,thumbPathName,callback));
    }
	/// <summary>
	/// Photos without a cache, when transcoding is on, are first turned into cache content by
	/// GenContent and awaited. The chosen file is then hashed, and the path and hash go to
	/// StartUpload. Its callback shares the returned url and picture via UMeng, or closes the view
	/// and shows a toast on failure or cancel.
	/// </summary>
	IEnumerator ShareToInternal(Platform platform, RawFile file, string title,string thumbPathName = "", Social.ShareDelegate callback = null)
	{
        if (file.getType() == RawFile.FileType.TYPE_PHOTO && !CheckCacheExist(file) &&  MonoSingleton<PIShareManager>.Instance.needTranscode)
        {
            yield return StartCoroutine(MonoSingleton<ProcessShareContent>.Instance.GenContent(file));
        }

        // The original location is the default; only a photo with needTranscode switches to the
        // cache file that GenContent produced.
        string pathname = file.getLocation();
		if (file.getType() == RawFile.FileType.TYPE_PHOTO)
		{
            if (MonoSingleton<PIShareManager>.Instance.needTranscode)
            {
                pathname = file.getCacheFile();
                md5 = GetMD5HashFromFile(pathname);
            }else
            {
                md5 = GetMD5HashFromFile(pathname);
            }
           
		}
		else if 
		(file.getType() == RawFile.FileType.TYPE_VIDEO)
		{
            // GetMD5HashFromFile opens the file for reading, which fails while another
            // handle denies sharing. The player is therefore unloaded before hashing and reloaded
            // afterwards.
            PlayerDecoderBase pdb = MonoSingleton<DecoderManager>.Instance.GetDecoder<PlayerDecoderBase>();
            pdb.Stop();
            pdb.UnLoad();
			md5 = GetMD5HashFromFile(pathname);
			pdb.Load(file.getLocation());

			// Waits a frame at a time for the reloaded video's first frame, then pauses, so the
			// player shows a still frame again before the upload begins.
			while(!pdb._FirstFrameReady)
			{
				yield return 0;
			}
			pdb.Pause();
        }
		Debug.LogFormat("shareToInternal -> prepareToPost: platform:{0} pathName:{1} type:{2} title:{3} thumbPathname:{4} needTranscode:{5}",platform,pathname,file.getType(),title,thumbPathName,MonoSingleton<PIShareManager>.Instance.needTranscode);
        if (md5 != null)
        {
		  	// This callback runs when the upload ends; url and pic come from the upload service
		  	// and feed the UMeng share.
		  	StartCoroutine(MonoSingleton<PISectionUploadManager>.Instance.StartUpload(pathname, md5, (UploadRet uploadRet,string url,string pic)=>{


				if (uploadRet == UploadRet.success)
				{
					Debug.LogFormat("Sharing to uemng Success-> platform:{0} thumb:{1} url:{2} title:{3} text:{4}",platform.ToString(),pic,url,title,"Hello world");
					// title is passed both as the share title and as its text; callback is
					// forwarded unchanged so the caller learns the share outcome.
					Social.UMengShare(platform, title, pic, title, url, callback);
				}
				else
				if (uploadRet == UploadRet.fail)
				{
                    PIConfirmMessageViewManager.Instance.Close();
                    PIToastView.Instance.ShowLocalizedText("view_warning_share_error");
                }
				else
				if (uploadRet == UploadRet.canceled)
				{
					Debug.LogFormat("upload cancel callback");
					PIConfirmMessageViewManager.Instance.Close();
					PIToastView.Instance.ShowLocalizedText("view_warning_share_cancel");

				}
				// A video's player was unloaded and reloaded for hashing; here it is loaded once
				// more, unless the capture view is active.
				if (file.getType() != RawFile.FileType.TYPE_PHOTO)
				{
					if(MonoSingleton<PIShareManager>.Instance.captureView.activeInHierarchy==false)
					{
						PlayerDecoderBase pdb = MonoSingleton<DecoderManager>.Instance.GetDecoder<PlayerDecoderBase>();
						pdb.Load(file.getLocation());
					}
				} 
		
				return;
			})); 
        }
        else
        {
            Debug.LogError("Upload MD5 Error!");
        }
    }

 	/// <summary>
 	/// The arguments are kept in fields because the share may finish later, in
 	/// OnSpatMetaCreatedInner, after the metadata event fires.
 	/// </summary>
 	public void ShareToAbroadPlatform(Platform platform, RawFile file)
    {
		abroadPlatform=platform;
		abroadFile=file;

		StartCoroutine(ShareToAbroad());
    
	}


	/// <summary>
	/// With a USB remote device service, the original is copied over the cache path and a photo or
	/// video is shared natively at once. Otherwise missing content is generated first. A photo, or
	/// a video whose cache already existed, is then saved and shared. Any other video gets spatial
	/// metadata inserted into its cache file, and sharing waits for the metadata event.
	/// </summary>
	IEnumerator ShareToAbroad()
	{
		USBService usbsv=MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService() as USBService;
		if (usbsv != null)
        {
			bool cacheExist=CheckCacheExist(abroadFile);
			if (!cacheExist)
			{
				// The overwrite flag is true, so a stale file at the cache path is replaced by the
				// original bytes.
				System.IO.File.Copy(abroadFile.getLocation(), abroadFile.getCacheFile(),true);
			}
			
            if (abroadFile.getType() == RawFile.FileType.TYPE_PHOTO || abroadFile.getType() == RawFile.FileType.TYPE_VIDEO)
            {
                Social.NativeShare(abroadPlatform, abroadFile);
            }
		}
		else
		{
			bool cacheExist=CheckCacheExist(abroadFile);
			if (!cacheExist)
			{
				// The condition reduces to: a photo, or transcoding is on; a video without
				// transcoding gets no generated content here.
				if(abroadFile.getType() == RawFile.FileType.TYPE_PHOTO || (abroadFile.getType() != RawFile.FileType.TYPE_PHOTO && MonoSingleton<PIShareManager>.Instance.needTranscode))
				{
                    yield return StartCoroutine(MonoSingleton<ProcessShareContent>.Instance.GenContent(abroadFile));

                }
			}
			Debug.LogFormat("shareToAbroad -> prepareToShare  filePathname:{0} needTranscode:{1} cacheExist:{2}",abroadFile.getCacheFile(),MonoSingleton<PIShareManager>.Instance.needTranscode,cacheExist);

			// cacheExist was taken before GenContent ran, so a video whose cache was just
			// generated still goes to the metadata branch.
			if (abroadFile.getType() == RawFile.FileType.TYPE_PHOTO  || (abroadFile.getType() == RawFile.FileType.TYPE_VIDEO && cacheExist))
			{
				StartCoroutine(OnSpatMetaCreatedInner());

			}
			else
			{
                // Metadata is read from the transcoded output when needTranscode is set, otherwise
                // from the original file, and the result is written to the cache path.
                string videoPathname = MonoSingleton<PIShareManager>.Instance.needTranscode ? ProcessShareContent.videoSavePath : abroadFile.getLocation();

                MonoSingleton<ProcessShareContent>.Instance.InsertVideoSpatMetaInfo(videoPathname, abroadFile.getCacheFile());
				PIConfirmMessageViewManager.Instance.Show(LocalizationConfig.Instance.GetStringByName("view_warning_inserting_pano_info"),null,null,15,PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE,PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
			}
		}
	}
    /// <summary>
    /// Hashes the whole file and returns 32 lowercase hex characters, two per byte via "x2". Any
    /// exception, such as a missing path, is logged and gives null, which callers treat as failure.
    /// FileShare.ReadWrite lets the open succeed while other handles still hold the file for
    /// reading or writing.
    /// </summary>
    public static string GetMD5HashFromFile(string fileName)
    {

        try
        {
            FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(file);
            file.Close();

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (System.Exception e)
        {
            Debug.LogError("GetMD5HashFromFile() fail,error:" + e.Message);
        }
        return null;
    }

	/// <summary>
	/// Does no work itself, only raises the flag that the next Update acts on.
	/// </summary>
	void OnSpatMetaCreated()
	{
		Debug.LogFormat("onSpatMetaCreate!");
		spatMetaCreatedFlag = true;
	}
	/// <summary>
	/// Closes the progress view first. If the cache file is missing it shows a toast and stops;
	/// otherwise it waits for SaveToGallery to finish before the native share of the stored
	/// platform and file.
	/// </summary>
	IEnumerator  OnSpatMetaCreatedInner()
	{
		Debug.LogFormat("OnSpatMetaCreatedInner");

		PIConfirmMessageViewManager.Instance.Close();

		if(!File.Exists(abroadFile.getCacheFile()))
		{
            Debug.LogFormat("share cache file not exist :{0}",abroadFile.getCacheFile());
			CoreFramework.UIViewSingleton<PIToastView>.Instance.Show("转码取消");
			yield break;
		}
		yield return StartCoroutine(MonoSingleton<ProcessShareContent>.Instance.SaveToGallery(abroadFile.getCacheFile()));
        Debug.LogFormat("after SaveToGallery");
		Social.NativeShare(abroadPlatform, abroadFile);
	}
	/// <summary>
	/// Same native share as the end of OnSpatMetaCreatedInner, but without saving to the gallery
	/// first; it uses the fields set by ShareToAbroadPlatform.
	/// </summary>
	void OnNativeShare(params object[] paramarr)
	{
		Social.NativeShare(abroadPlatform, abroadFile);
	}
	/// <summary>
	/// Has a side effect callers depend on: it sets the file's cache path to the local device cache
	/// under the original file name and adds the Cache location flag. getCacheFile is therefore
	/// valid after this call even when it returns false.
	/// </summary>
	bool CheckCacheExist(RawFile file)
	{
		file.setCacheFile(MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetCachePath(Path.GetFileName(file.getLocation())));
        file.AddLocation(RawFile.LocationFlags.Cache);
        bool cacheExist =  file.CacheExist();
		Debug.LogFormat("cacheExist:{0}",cacheExist);
		return cacheExist;
	}

}
