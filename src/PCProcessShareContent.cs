using System.Collections;
using HardwareInterface;

/// <summary>
/// The desktop viewer's share content: like ProcessShareContent, and a video's frame count is read
/// for the conversion report (PIConverter.GetFrameCount).
/// </summary>
public class PCProcessShareContent : MonoSingleton<PCProcessShareContent>
{
    public static string videoSavePath
    {
        get { return ProcessShareContent.videoSavePath; }
    }

    public IEnumerator GenContent(RawFile file)
    {
        if (file.getType() == RawFile.FileType.TYPE_PHOTO)
        {
            yield return ProcessShareContent.CopyFile(file.getLocation(), file.getCacheFile());
        }
        else
        {
            PIConverter.Init(file.getLocation());
            yield return ProcessShareContent.CopyFile(file.getLocation(), videoSavePath);
            PIConverter.Deinit();
        }
    }

    // A conversion, not a share: ShareUtil, which shares on every OnSpatMetaInfoCreated, must not hear it.
    public void InsertVideoSpatMetaInfo(string source, string target)
    {
        SpatMetaGenerator.Generate(source, target, false);
    }
}
