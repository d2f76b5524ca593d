/// <summary>
/// Stream facts of a video file as the converter reads them; duration is in microseconds.
/// </summary>
public class PIVideoStreamInfo
{
    public long duration;
}
