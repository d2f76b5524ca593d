/// <summary>
/// Default hardware device-stream slot of DecoderManager: the device stream is decoded outside the
/// app (by the platform player), so this decoder only marks the slot.
/// </summary>
public class CommonDecoder : DecoderBase
{
    public override DecoderManager.ENUMDECODERSTATE _DecoderState
    {
        get { return DecoderManager.ENUMDECODERSTATE.EDS_STREAM_FROM_DEVICE; }
    }
}

/// <summary>
/// Hardware device-stream decoder of the YJ/TQ cameras on Android.
/// </summary>
public class YJDeviceStreamDecoder : DecoderBase
{
    public override DecoderManager.ENUMDECODERSTATE _DecoderState
    {
        get { return DecoderManager.ENUMDECODERSTATE.EDS_STREAM_FROM_DEVICE; }
    }
}
