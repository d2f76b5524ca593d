/*
 * Chooses, starts and stops one active decoder among five slots: soft and hardware decoders for
 * device streams, soft and hardware decoders for video files, and a photo decoder. Init fills the
 * slots, putting a built-in default in place of any null argument, and has to run before any Start
 * call. Each public Start method first stops the current decoder, then records the requested state
 * and hardware choice. RealStart then picks a slot from that state and flag and calls the chosen
 * decoder's Init. Update forwards Process to whichever decoder is active, once per frame.
 */
using System.Collections;
using UnityEngine;

public class DecoderManager : MonoSingleton<DecoderManager>
{
    /// <summary>
    /// Values are distinct bits apart from EDS_NONE, which is -1 and means no pending or running
    /// state; RealStart's switch handles only the device, file and photo values.
    /// </summary>
    public enum ENUMDECODERSTATE
    {
        EDS_NONE = -1,
        EDS_STREAM_FROM_DEVICE = 1 << 0,
        EDS_STREAM_FROM_FILE = 1 << 1,
        EDS_STREAM_FROM_FILE_ANDCACHE = 1 << 3,
        EDRS_CREATED = 1 << 4,
        EDS_PHOTO_FILE = 1 << 2
    }

    private DecoderBase _SoftDeviceDecoder; //软解设备流
    private DecoderBase _HardwareDeviceDecoder;//硬解设备流
    private DecoderBase _SoftFileDecoder;//软解视频文件
    private DecoderBase _HardwareFileDecoder;//硬解视频文件
    private DecoderBase _PhotoFileDecoder;//照片文件 解码器
    private DecoderBase _CurrentDecoder;//当前播放器


    /// <summary>
    /// Starts at the device state rather than EDS_NONE, so the first StopDecoder still runs
    /// RealStop, which finds no decoder and only clears the pending stop.
    /// </summary>
    private ENUMDECODERSTATE _CurrentDecoderState = ENUMDECODERSTATE.EDS_STREAM_FROM_DEVICE;

    /// <summary>
    /// Pending request read by RealStart and reset to EDS_NONE once it has been applied.
    /// </summary>
    private ENUMDECODERSTATE _WillStartDecoderState;
    private bool _WillStartbHardware = false;

    private ENUMDECODERSTATE _WillStopDecoderState;


    /// <summary>
    /// Hardware choices kept between starts; StartDeviceDecoder and StartVideoFileDecoder pass them
    /// to pick the hardware or soft slot.
    /// </summary>
    public bool _CurrentDeviceHareware =true;
    public bool _CurrentVideoFileHardware = true;




    /// <summary>
    /// Each null argument is replaced by a new default decoder, so the two soft slots get separate
    /// IjkMediaPlayerCtrl instances. Calling Init again replaces the slots without deinitialising a
    /// decoder that is already running.
    /// </summary>
    public void Init(DecoderBase softdevice=null,DecoderBase harewaredevice=null,DecoderBase softfile=null,DecoderBase hardwarefile=null,DecoderBase photodecoder =null)
    {
        if (softdevice!=null)
        {
            _SoftDeviceDecoder = softdevice;
        }
        else
        {
            _SoftDeviceDecoder = new IjkMediaPlayerCtrl();
        }

        if (harewaredevice!=null)
        {
            _HardwareDeviceDecoder = harewaredevice;
        }
        else
        {
            _HardwareDeviceDecoder = new CommonDecoder();
        }


        if (softfile !=null)
        {
            _SoftFileDecoder = softfile;
        }
        else
        {
            _SoftFileDecoder = new IjkMediaPlayerCtrl();
        }


        if (hardwarefile !=null)
        {
            _HardwareFileDecoder = hardwarefile;
        }
        else
        {
            _HardwareFileDecoder = new AVProMediaPlayerCtrl();
        }


        if (photodecoder !=null)
        {
            _PhotoFileDecoder = photodecoder;
        }
        else
        {
            _PhotoFileDecoder = new PhotoDecoder();
        }
    }

    public void Deinit()
    {
        StopDecoder();
    }

    #region 开启解码器

    public void StartDeviceDecoder()
    {
        // Stopping first means the previous decoder's Deinit runs before the new decoder's Init.
        StopDecoder();
        StartDecoder(ENUMDECODERSTATE.EDS_STREAM_FROM_DEVICE, _CurrentDeviceHareware);
    }

    public void StartVideoFileDecoder()
    {
        StopDecoder();
        StartDecoder(ENUMDECODERSTATE.EDS_STREAM_FROM_FILE, _CurrentVideoFileHardware);
    }

    #endregion

    #region 获取解码器相关
    public bool IsCurrentPlayer()
    {
        return (_CurrentDecoder as PlayerDecoderBase) != null;
    }

    public DecoderBase GetCurrentDecoder()
    {
        return _CurrentDecoder;
    }

    public PlayerDecoderBase GetCurrentPlayerDecoder()
    {
        var playerdecoder = _CurrentDecoder as PlayerDecoderBase;
        if (playerdecoder != null)
        {
            return playerdecoder;
        }
        ATrace.LogError("Current Decoder Is Not a Player");
        return null;
    }

    /// <summary>
    /// Searches the slots by type instead of returning the active decoder. The hardware flag picks
    /// the hardware or soft pair, which is checked device slot first, then file slot. The photo
    /// decoder is checked last either way, and null is returned if no slot is a T.
    /// </summary>
    public T GetDecoder<T>(bool hardware=true) where T:DecoderBase
    {
        T result = null;
        if (hardware)
        {
            result = _HardwareDeviceDecoder as T;
            if (result != null)
            {
                return result;
            }
            result =_HardwareFileDecoder as T;
            if (result!=null)
            {
                return result;
            }
        }
        else
        {
            result = _SoftDeviceDecoder as T;
            if (result !=null)
            {
                return result;
            }
            result = _SoftFileDecoder as T;
            if (result !=null)
            {
                return result;
            }
        }

        //获取照片解码器
        result = _PhotoFileDecoder as T;
        if (result != null)
        {
            return result;
        }
        return null;
    }
    #endregion

    #region 获取当前的 是 硬解还是 软解 （保存起来 下次直接默认选上）
    public void SetCurrentVideoFileHardware(bool b)
    {
        _CurrentVideoFileHardware = b;
    }

    public void SetCurrentDeviceHardware(bool b)
    {
        _CurrentDeviceHareware = b;
    }

    public bool GetCurrentVideoFileHardware()
    {
        return _CurrentVideoFileHardware;
    }
    public bool GetCurrentDeviceHardware()
    {
        return _CurrentDeviceHareware;
    }
    #endregion


    public void StartPhotoFileDecoder()
    {
        StopDecoder();
        // No hardware argument is given, so the default true is passed, though the photo case
        // ignores it.
        StartDecoder(ENUMDECODERSTATE.EDS_PHOTO_FILE);
    }

    private void StartDecoder(ENUMDECODERSTATE state, bool bhardware = true)
    {
        _WillStartDecoderState = state;
        _WillStartbHardware = bhardware;
        RealStart();
    }

    public void StopDecoder()
    {
        // Stops whatever state is current; when that is EDS_NONE, RealStop does nothing.
        _WillStopDecoderState = _CurrentDecoderState;
        RealStop();
    }

    private void RealStart()
    {
        Debug.LogFormat("state:{0} hardware:{1}", _WillStartDecoderState, _WillStartbHardware);
        if (_WillStartDecoderState != ENUMDECODERSTATE.EDS_NONE)
        {
            var state = _WillStartDecoderState;
            var hardware = _WillStartbHardware;
            // The state is stored before the switch, so a value the switch does not handle still
            // becomes current. In that case _CurrentDecoder keeps its old value, which is null
            // after StopDecoder, and the error below is logged.
            _CurrentDecoderState = state;
            switch (state)
            {
                case ENUMDECODERSTATE.EDS_STREAM_FROM_DEVICE:
                    _CurrentDecoder = hardware ? _HardwareDeviceDecoder : _SoftDeviceDecoder;
                    break;
                case ENUMDECODERSTATE.EDS_STREAM_FROM_FILE:
                    _CurrentDecoder = hardware ? _HardwareFileDecoder : _SoftFileDecoder;

                    break;
                case ENUMDECODERSTATE.EDS_PHOTO_FILE:
                    _CurrentDecoder = _PhotoFileDecoder;
                    break;
            }

            if (_CurrentDecoder != null)
            {
                _CurrentDecoder.Init();
            }
            else
            {
                ATrace.LogError("Decorder Is Null!");
            }
            Debug.LogFormat("currentDecoder:{0}", _CurrentDecoder);
            _WillStartDecoderState = ENUMDECODERSTATE.EDS_NONE;
        }
    }

    private void RealStop()
    {
        if (_WillStopDecoderState != ENUMDECODERSTATE.EDS_NONE)
        {
            if (_CurrentDecoder != null)
            {
                // The state is cleared before Deinit, so a later StopDecoder copies EDS_NONE and
                // returns without touching any decoder.
                _CurrentDecoderState = ENUMDECODERSTATE.EDS_NONE;
                _CurrentDecoder.Deinit();
                _CurrentDecoder = null;
            }
            _WillStopDecoderState = ENUMDECODERSTATE.EDS_NONE;
        }
    }

    /// <summary>
    /// Runs the pending stop and then the pending start after the current frame has finished
    /// rendering.
    /// </summary>
    private IEnumerator RealStartStop()
    {
        yield return new WaitForEndOfFrame();
        RealStop();
        RealStart();
    }


    /// <summary>
    /// Called by Unity every frame; it drives the active decoder's Process and does nothing while
    /// no decoder is running.
    /// </summary>
    public void Update()
    {
        if (_CurrentDecoder != null)
        {
            _CurrentDecoder.Process();
        }
    }
}
