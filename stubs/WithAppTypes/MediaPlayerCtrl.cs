// Stand-in for EasyMovieTexture's MediaPlayerCtrl, which the app's copy made a PlayerDecoderBase: only the
// error event the player controller subscribes to. Nothing creates it; it plays nothing.
public class MediaPlayerCtrl : PlayerDecoderBase
{
    public enum MEDIAPLAYER_ERROR
    {
    }

    public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);

    public event VideoError OnVideoError;
}
