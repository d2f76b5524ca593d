/*
 * Base for the photo and video players. A player is handed a file list, a start index and a
 * location flag, and all later work reads the current file through _CurFile. InitAndPlay stores
 * that state, then two end-of-frame waits later runs Init, which starts the subclass decoder, and
 * then Play. Play refreshes the shared PIPlayerView and this player's own view, and subclasses add
 * the decoding. Navigation moves _CurrentIndex through GetIndex, which wraps at both ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class MediaPlayerControllerBase : CoreFramework.Controller
{
    public List<HardwareInterface.RawFile> _Files;
    public HardwareInterface.RawFile.LocationFlags _LocationFlags;

    public int _CurrentIndex;
    public string _CurrentUrl;

    /// <summary>
    /// Returns null when no list is set or the index is outside the list, which PlayCurrent tests
    /// for.
    /// </summary>
    public HardwareInterface.RawFile _CurFile
    {
        get
        {
            if (_Files != null && _CurrentIndex >= 0 && _CurrentIndex < _Files.Count)
            {
                return _Files[_CurrentIndex];
            }
            return null;
        }
    }

    public PIPlayerController _PIPlayerController;
    public PIPlayerView _PIPlayerView;

    /// <summary>
    /// Searched up the hierarchy on every access, not cached; Awake and DeleteCurFile need a
    /// PIPlayerController above this object.
    /// </summary>
    protected PIPlayerController _PlayerController {
        get
        {
            return transform.GetComponentInParent<PIPlayerController>();
        }
    }

    protected MediaPlayerViewBase _ThisView
    {
        get
        {
            return ViewInstance<MediaPlayerViewBase>();
        }
    }

    protected override void Awake()
    {
        base.Awake();        
        // Assumes the PIPlayerController sits exactly two levels above this object.
        _PIPlayerController = transform.parent.parent.GetComponent<PIPlayerController>();
        _PIPlayerView = _PlayerController.ViewInstance<PIPlayerView>();
    }

    public virtual void InitAndPlay(List<HardwareInterface.RawFile> files, int startIndex, HardwareInterface.RawFile.LocationFlags locationFlags)
    {
        _Files = files;
        _CurrentIndex = startIndex;
        _LocationFlags = locationFlags;
        //延迟一帧多一点
        MonoSingleton<DecoderManager>.Instance.StartCoroutine(IEDelayPlay(_CurFile));
    }

    /// <summary>
    /// Runs on the DecoderManager singleton, not on this component. After the waits it plays
    /// _CurFile as it stands at that moment.
    /// </summary>
    IEnumerator IEDelayPlay(HardwareInterface.RawFile file)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        InitDecoderAndPlay(_CurFile);
    }

    protected void InitDecoderAndPlay(HardwareInterface.RawFile file)
    {
        // Init must come first: it starts the decoder that a subclass Play then loads into.
        Init(file);
        Play(file);
    }

    protected virtual void Init(HardwareInterface.RawFile file)
    {
        InitDecoder();
    }

    protected abstract void InitDecoder();

    public virtual void DeInit()
    {
        _ThisView.DeInit();
        DeInitDecoder();
    }

    protected virtual void DeInitDecoder()
    {
        MonoSingleton<DecoderManager>.Instance.StopDecoder();
    }

    public virtual void DeleteCurFile()
    {
        // The file is removed from storage and the list, then the same index is read again. With
        // three files and index 2 deleted, count becomes 2 and GetIndex(0) wraps to 0. With index
        // 1 deleted, index 1 now names the next file. An empty list returns -1 and goes back to
        // the preview.
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.DeleteFile(_CurFile, _LocationFlags);
        _Files.Remove(_CurFile);
        if (GetIndex(0) == -1)
        {
            _PlayerController.BackToPreView();
        }
        else
        {
            // The old decoder is stopped before InitDecoderAndPlay starts a new one.
            DeInitDecoder();
            _CurrentIndex = GetIndex(0);
            InitDecoderAndPlay(_CurFile);
        }
    }

    public virtual void DownloadCurFile()
    {
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.DownloadSpecifiedFile(_CurFile);
    }

    public virtual void ShareCurFile()
    {
        MonoSingleton<PIShareManager>.Instance.Share(_CurFile, true);
    }

    public virtual void Play(HardwareInterface.RawFile file)
    {
        _PIPlayerView.UpdateUI(_Files, _CurFile, _LocationFlags);
        _ThisView.UpdateUI(file);
        // UV parameters are fetched only for local files that also have a remote copy. The base
        // GetMediaParam returns empty, so this has an effect only in subclasses that override it.
        if (_LocationFlags == HardwareInterface.RawFile.LocationFlags.Local && file.ExistInLocation(HardwareInterface.RawFile.LocationFlags.Remote))
        {
            UpdateUV(file);
        }
    }

    public virtual void Stop()
    {
    }

    protected void PlayCurrent()
    {
        if (_CurFile != null)
        {
            Play(_CurFile);
        }
    }

    public void PlayPre()
    {
        Play(GetIndex(-1));
    }
    
    public void PlayNext()
    {
        Play(GetIndex(1));
    }

    /// <summary>
    /// -1 comes from GetIndex on an empty list and is logged and ignored. A target equal to the
    /// current index is also ignored, so PlayNext on a one-file list does nothing.
    /// </summary>
    protected virtual void Play(int index)
    {
        if (index == -1)
        {
            Debug.LogError("Index is -1 !");
            return;
        }
        else
        {
            if (index != _CurrentIndex)
            {
                _CurrentIndex = index;
                PlayCurrent();
            }
        }
    }

    protected virtual void UpdateUV(HardwareInterface.RawFile file)
    {
        string mediaParam = GetMediaParam(file);
        if(!string.IsNullOrEmpty(mediaParam))
        {
            MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ReSetUVMedia(mediaParam);
        }
    }

    /// <summary>
    /// Wraps rather than clamps. With 3 files, index 2 and delta 1 gives 3, which becomes 0; index
    /// 0 and delta -1 gives 2. Delta 0 brings an index past the end back to 0.
    /// </summary>
    protected int GetIndex(int delta)
    {
        int count = _Files.Count;
        int index = _CurrentIndex;
        if (count == 0)
        {
            return -1;
        }

        index += delta;
        if(index >= count)
        {
            index = 0;
        }
        else if(index < 0)
        {
            index = count - 1;
        }
       
        return index;
    }

    public virtual void OnBack()
    {
    }

    /// <summary>
    /// Local mode uses the local URL. Remote mode uses a local copy when one exists, else the
    /// file's own URL. Any other flag gives an empty string.
    /// </summary>
    protected string GetUrl(HardwareInterface.RawFile file)
    {
        string result = string.Empty;
        if (_LocationFlags == HardwareInterface.RawFile.LocationFlags.Local)
        {
            result = GetLocalUrl(file);
        }
        else if (_LocationFlags == HardwareInterface.RawFile.LocationFlags.Remote)
        {
            if (file.LocalExist())
            {
                result = GetLocalUrl(file);
            }
            else
            {
                result = file.getUrl();
            }
        }
        return result;
    }

    protected virtual string GetLocalUrl(HardwareInterface.RawFile file)
    {
        return file.getLocation();
    }

    protected virtual string GetLocalPath( HardwareInterface.RawFile file)
    {
        string localFilePath = file.getLocation();
        if (RuntimePlatform.IPhonePlayer != Application.platform)
        {
            localFilePath = localFilePath.ToLower();
        }
        return localFilePath;
    }

    protected virtual string GetMediaParam(HardwareInterface.RawFile file)
    {
        return string.Empty;
    }
}
