/*
 * Photo player. Init starts the photo decoder and wires its load, failure and progress events to
 * the view, and Play loads the file's URL. DeInit unhooks those events before the base stops the
 * decoder.
 */
using UnityEngine;

public class PIPhotoPlayerController : MediaPlayerControllerBase
{
    /// <summary>
    /// Null unless DecoderManager's current decoder is a PhotoDecoder, so it works only after
    /// InitDecoder has run.
    /// </summary>
    private PhotoDecoder _PhotoDecoder
    {
        get
        {
            return MonoSingleton<DecoderManager>.Instance.GetCurrentDecoder() as PhotoDecoder;
        }
    }

    PIPhotoPlayerView _PhotoPlayerView
    {
        get
        {
            return ViewInstance<PIPhotoPlayerView>();
        }
    }

    protected override string GetLocalUrl(HardwareInterface.RawFile rawFile)
    {
        return "file:///" + rawFile.getLocation();
    }

    public override void Play(HardwareInterface.RawFile file)
    {
        base.Play(file);

        _PhotoDecoder.Load(GetUrl(file), true);
    }

    protected override void InitDecoder()
    {
        MonoSingleton<DecoderManager>.Instance.StartPhotoFileDecoder();
    }

    protected override void Init(HardwareInterface.RawFile file)
    {
        base.Init(file);
        _PhotoDecoder.onLoadSuc += _PhotoPlayerView.OnLoadSuc;
        _PhotoDecoder.onLoadFailed += _PhotoPlayerView.OnLoadFailed;
        _PhotoDecoder.onProgress += _PhotoPlayerView.OnProgress;
    }

    public override void DeInit()
    {
        if(_PhotoDecoder !=  null)
        {
            _PhotoDecoder.onLoadSuc -= _PhotoPlayerView.OnLoadSuc;
            _PhotoDecoder.onLoadFailed -= _PhotoPlayerView.OnLoadFailed;
            _PhotoDecoder.onProgress -= _PhotoPlayerView.OnProgress;
        }
        base.DeInit();
    }

    protected override string GetMediaParam(HardwareInterface.RawFile file)
    {
        return MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetPhotoParam(GetLocalPath(file));
    }
}
