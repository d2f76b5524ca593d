/*
 * Shows one file as a list item: its size text, a video tag and duration label, a thumbnail and,
 * depending on the operation mode, a download button, a progress bar or a selection toggle. On
 * Start the item registers itself as the file's thumbnail listener and asks for a thumbnail one
 * frame later. When the path arrives, LoadThumb reads it into a texture. For video or dynamic
 * files it then waits its turn for the shared decoder through its _ReadyEvnet slot and loads the
 * file, and RefreshDuration reads the duration and releases the decoder. GetTextureFormName keeps
 * a static cache of BMP textures that every item shares.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoreFramework;
using UnityEngine;
using UnityEngine.UI;
using HardwareInterface;
using System.IO;

public class PIFileItemView : UIItemBase, HardwareInterface.ThumbnailListener
{
    /// <summary>
    /// 浏览模式下，则显示file的信息
    /// 删除模式下，则显示复选框，并且可以全选，可以删除
    /// 下载模式下，显示下载状态和进度条，只能重试
    /// </summary>
    protected EFileOperationType mOperationType;

    /// <summary>
    /// Set by UpdateView when it is given a file. Start reads it without a null check, so it must
    /// be assigned before Start runs.
    /// </summary>
    [HideInInspector] public RawFile mFile;

    /// <summary>
    /// Its select-all flag is cleared by OnSelectToggle whenever this item's toggle changes.
    /// </summary>
    [HideInInspector] public PIFileListView mParentFileList;

    public Button mMainButton;

    //file 信息
    public Text mDesc;
    public Text mDuration;
    public RawImage mImage;
    public GameObject mVideoTag;

    //下载模式下
    public GameObject mDownloadImage;

    //删除模式下 显示的copy模式下不会显示
    public Toggle mSelectToggle;

    //下载按钮
    public Button mDownLoadButton;

    public Slider mProgress;

    /// <summary>
    /// The thumbnail texture this item owns. LoadThumb destroys the old texture before replacing
    /// it, and OnDestroy frees the last one.
    /// </summary>
    private Texture mPanoTex;

    private string mThumbUrl;

    protected override void Start()
    {
        mDownLoadButton.onClick.AddListener(OnDownload);
        mMainButton.onClick.AddListener(OnMainClick);
        mSelectToggle.onValueChanged.AddListener(OnSelectToggle);
        // The thumbnail is requested only if the item is active when Start runs. An item that is
        // inactive at that point never asks for one from here.
        if (gameObject.activeSelf)
        {
            StartCoroutine(StartRequestThumb());
        }


        // The duration label is reset to "00:00" in both branches but shown only for videos.
        // RefreshDuration later writes the real value into it.
        if (mFile.getType() == RawFile.FileType.TYPE_VIDEO)
        {
            mVideoTag.SetActive(true);
            if (mDuration)
            {
               
                mDuration.gameObject.SetActive(true);
                mDuration.text = "00:00";
            }
            
        }
        else
        {
            mVideoTag.SetActive(false);
            if (mDuration)
            {
                mDuration.gameObject.SetActive(false);
                mDuration.text = "00:00";
            }
        }
    }

    protected override void OnDestroy()
    {
        mDownLoadButton.onClick.RemoveAllListeners();
        mMainButton.onClick.RemoveAllListeners();
        mSelectToggle.onValueChanged.RemoveAllListeners();
        if (mPanoTex)
        {
            DestroyImmediate(mPanoTex);
        }

        // Clearing the listener makes OnThumbnailFileReady ignore a late thumbnail. Stopping
        // coroutines also ends any LoadThumb still waiting for the decoder.
        mFile._ThumbnailListener = null;
        StopAllCoroutines();
        if (MonoSingleton<DecoderManager>.Instance != null)
        {
            var pdb = MonoSingleton<DecoderManager>.Instance.GetDecoder<PlayerDecoderBase>();
            // Clears the shared decoder's ready event, when this item holds it, so a destroyed item
            // cannot block the next item's wait in LoadThumb.
            if (pdb._ReadyEvnet != null && (object)pdb._ReadyEvnet.Target == (object)this)
            {
                pdb._ReadyEvnet = null;
            }
        }
        
    }


    /// <summary>
    /// 根据mode生成不同类型的试图
    /// </summary>
    public virtual void UpdateView(EFileOperationType operationtype, RawFile file = null, float progress = 0.0f)
    {
        // A null file keeps the earlier file, so a caller can refresh only the mode or the
        // progress.
        if (file != null)
        {
            mFile = file;
        }

        if (mFile == null)
        {
            ATrace.Log("File Item mFile null");
            return;
        }

        mOperationType = operationtype;
        mDesc.text = HardwareInterfaceManager.getFileSizeInByte2M(mFile.getSize());

        // Copy mode is chosen by file state. A local copy shows no controls. A transfer in
        // progress shows the progress bar. A file that exists only remotely shows the download
        // button when progress is 0, and otherwise the progress bar, so progress 0.4 shows the bar
        // at 0.4. If none of these states holds, the controls stay as they were.
        if (operationtype == EFileOperationType.FOT_COPY)
        {
            if (mFile.LocalExist())
            {
                mDownloadImage.gameObject.SetActive(false);
                mSelectToggle.gameObject.SetActive(false);
                mDownLoadButton.gameObject.SetActive(false);
                mProgress.gameObject.SetActive(false);
            }
            else if (mFile.Transfering())
            {
                mDownloadImage.gameObject.SetActive(true);
                mSelectToggle.gameObject.SetActive(false);
                mDownLoadButton.gameObject.SetActive(false);
                mProgress.gameObject.SetActive(true);
                mProgress.value = progress;
            }
            else if (mFile.RemoteExist())
            {
                if (progress == 0.0f)
                {
                    mDownloadImage.gameObject.SetActive(false);
                    mSelectToggle.gameObject.SetActive(false);
                    mDownLoadButton.gameObject.SetActive(true);
                    mProgress.gameObject.SetActive(false);
                }
                else
                {
                    mDownloadImage.gameObject.SetActive(true);
                    mSelectToggle.gameObject.SetActive(false);
                    mDownLoadButton.gameObject.SetActive(false);
                    mProgress.gameObject.SetActive(true);
                    mProgress.value = progress;
                }
            }
        }
        else if (operationtype == EFileOperationType.FOT_DEL)
        {
            mDownloadImage.gameObject.SetActive(false);
            // The toggle is cleared on every refresh in delete mode. If it was on, the change
            // fires OnSelectToggle, which also clears the list's select-all flag.
            mSelectToggle.gameObject.SetActive(true);
            mSelectToggle.isOn = false;
            mDownLoadButton.gameObject.SetActive(false);
            mProgress.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shared by all items. mCacheOrder holds names in insertion order, so eviction removes the
    /// oldest entry first.
    /// </summary>
    protected static Dictionary<string, Texture2D> mNameToTexture = new Dictionary<string, Texture2D>();
    protected static Queue<string> mCacheOrder = new Queue<string>();

    /// <summary>
    /// Returns a cached texture when one exists. A missing file gets the default icon, which is not
    /// cached. A BMP file is decoded and cached. An existing file that is not a BMP leaves tex2D
    /// null, so the method returns null.
    /// </summary>
    protected virtual Texture2D GetTextureFormName(String name)
    {
        Texture2D tex2D;
        if (mNameToTexture.TryGetValue(name, out tex2D))
        {
            return tex2D;
        }
        else if (!File.Exists(name))
        {
            return MonoSingleton<DefaultResManager>.Instance._DefaultFileIcon;
        }
        else
        {
            // The cache is capped at about 50 entries: once past that, the oldest entry is evicted
            // and its texture destroyed.
            if (mNameToTexture.Count > 50)//清理缓存记录，防止占用内存过多
            {
                // The check runs before the add, so the cache can reach 51 entries before one is
                // evicted, and holds at most 51 after the add.
                string oldest = mCacheOrder.Dequeue();
                Destroy(mNameToTexture[oldest]);
                mNameToTexture.Remove(oldest);
            }
            //只支持bmp 格式图片的解析
            if (name.ToLower().Contains(".bmp"))
            {
                using (FileStream fs = File.OpenRead(name))
                {
                    // A file shorter than the 54-byte header cannot hold pixel data, so it gets
                    // the default icon.
                    if (fs.Length < 54)
                    {
                        return MonoSingleton<DefaultResManager>.Instance._DefaultFileIcon;
                    }

                    byte[] bmpHead = new byte[54];
                    // Everything after the 54-byte header is treated as raw pixel bytes and loaded
                    // with no conversion.
                    byte[] bmpDate = new byte[fs.Length - 54];
                    fs.Read(bmpHead, 0, 54);
                    fs.Read(bmpDate, 0, bmpDate.Length);
                    try
                    {
                        // Width and height are read as little-endian ints at header offsets 18 and
                        // 22. RGB24 needs width*height*3 bytes, for example 24 bytes for a 4x2
                        // image. If loading throws, the method returns the default icon.
                        int wid = BitConverter.ToInt32(bmpHead, 18);
                        int height = BitConverter.ToInt32(bmpHead, 22);

                        Debug.LogFormat("wid:{0}, height:{1}", wid, height);
                        tex2D = new Texture2D(wid, height, TextureFormat.RGB24, false);
                        tex2D.LoadRawTextureData(bmpDate);
                    }
                    catch (System.Exception)
                    {
                        return MonoSingleton<DefaultResManager>.Instance._DefaultFileIcon;
                    }

                    tex2D.Apply();
                }
            }
        }

        // Textures are cached only when they were created. Every path that returns the default
        // icon has already returned before this point.
        if (tex2D)
        {
            mNameToTexture.Add(name, tex2D);
            mCacheOrder.Enqueue(name);
        }

        return tex2D;
    }


    private void OnDownload()
    {
        // Starts the download of this file, then sends the downloading message and marks a remote
        // download as active in the UI state cache.
        MonoSingleton<HardwareInterfaceManager>.Instance.DownloadSpecifiedFile(mFile);

        Bool_Base_Msg.Send<C2C_DownlodingFile>(false);
        MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsRemoteDownloading = true;
    }

    private void OnMainClick()
    {
        ControllerInstance<PIFileSystemController>().DoFileItemOperation(mFile);
    }

    public bool IsSelected()
    {
        return mSelectToggle.isOn;
    }

    public void SetSelected(bool b)
    {
        mSelectToggle.isOn = b;
    }


    public virtual void OnSelectToggle(bool b)
    {
        // Any change to the toggle, on or off, clears the parent's select-all flag.
        mParentFileList.mIsSelectedAll = false;
    }

    protected virtual IEnumerator StartRequestThumb()
    {
        // Waits one frame before it registers as listener and sends the thumbnail request.
        yield return 0;
        mFile._ThumbnailListener = this;
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance
            .Req_Command(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, new object[] {mFile});
    }

    public virtual void OnThumbnailFileReady(string url)
    {
        mThumbUrl = url;
        // The path is always stored. Loading starts only if the item is active and still
        // registered, and OnDestroy clears the registration.
        if (gameObject.activeSelf && mFile._ThumbnailListener != null)
        {
            StartCoroutine(LoadThumb(url));
        }
    }

    protected virtual IEnumerator LoadThumb(String url)
    {
        var wwwurl = "file:///" + url;
        var www = new WWW(wwwurl);

        // Polls the local file load every 0.05 s until it is done.
        while (!www.isDone)
        {
            yield return new WaitForSeconds(0.05f);
        }

        if (string.IsNullOrEmpty(www.error))
        {
            // The 4x4 size is a placeholder, because LoadImageIntoTexture resizes the texture to
            // the loaded image.
            var tex = new Texture2D(4, 4, TextureFormat.RGB24, true);
            www.LoadImageIntoTexture(tex);
            if (mPanoTex)
            {
                DestroyImmediate(mPanoTex);
            }

            mPanoTex = tex;
            if (mImage)
            {
                mImage.texture = mPanoTex;
            }
        }
        else
        {
            Debug.LogFormat("loadThumb error:{0}", www.error);
        }

        // The duration is read only for video or dynamic files, and only if there is a label to
        // show it.
        if (mFile.getType() == RawFile.FileType.TYPE_VIDEO || mFile.getType() == RawFile.FileType.TYPE_DYNAMIC)
        {
            if (mDuration)
            {
                var pdb = MonoSingleton<DecoderManager>.Instance.GetDecoder<PlayerDecoderBase>();
                // The decoder is shared by all items. A non-null _ReadyEvnet means another item
                // holds it, so this item waits a frame at a time until RefreshDuration or
                // OnDestroy clears the slot.
                while (pdb._ReadyEvnet != null)
                {
                    yield return 0;
                }

                pdb.Init();
                // The callback is set before Load, so the decoder's ready event reaches this item
                // and marks the decoder as taken.
                pdb._ReadyEvnet = OnFileDataReady;
                pdb.Load(mFile.getLocation());
            }
        }
    }

    protected virtual void OnFileDataReady()
    {
        StartCoroutine(RefreshDuration());
    }

    /// <summary>
    /// Waits 1 s, then reads the duration in milliseconds and fully stops and releases the decoder.
    /// With integer division, 125000 ms gives 2 minutes and 5 seconds, shown as "02:05".
    /// </summary>
    protected virtual IEnumerator RefreshDuration()
    {
        
        yield return new WaitForSeconds(1F);
        var pdb = MonoSingleton<DecoderManager>.Instance.GetDecoder<PlayerDecoderBase>();
        var duration = pdb.GetDuration();
        pdb.Stop();
        pdb.UnLoad();
        pdb.Deinit();
        var min = duration/1000/60;
        var sec = duration/1000%60;
        var s = string.Format("{0:D2}:{1:D2}", min, sec);
        if (mDuration)
        {
            mDuration.text = s;
        }

        // Freeing the slot lets the next item waiting in LoadThumb take the decoder.
        pdb._ReadyEvnet = null;
    }
}
