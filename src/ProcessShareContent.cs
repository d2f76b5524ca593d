using System.Collections;
using System.IO;
using System.Threading.Tasks;
using HardwareInterface;
using UnityEngine;

/// <summary>
/// Prepares a file for sharing. Nothing is re-projected here: GenContent copies the original, a
/// photo into its cache file and a video into videoSavePath; the copies run off the frame loop.
/// </summary>
public class ProcessShareContent : MonoSingleton<ProcessShareContent>
{
    public static string videoSavePath
    {
        get { return Application.persistentDataPath + "/ShareVideo.mp4"; }
    }

    private static string GalleryPath
    {
        get { return Application.persistentDataPath + "/DCIM/"; }
    }

    public IEnumerator GenContent(RawFile file)
    {
        string target = file.getType() == RawFile.FileType.TYPE_PHOTO ? file.getCacheFile() : videoSavePath;
        yield return CopyFile(file.getLocation(), target);
    }

    public IEnumerator SaveToGallery(string path)
    {
        Directory.CreateDirectory(GalleryPath);
        yield return CopyFile(path, GalleryPath + Path.GetFileName(path));
    }

    public void InsertVideoSpatMetaInfo(string source, string target)
    {
        SpatMetaGenerator.Generate(source, target);
    }

    /// <summary>
    /// Waits frame by frame while the copy runs; a failed copy is logged and leaves no target.
    /// </summary>
    public static IEnumerator CopyFile(string source, string target)
    {
        Task copy = Task.Run(() => File.Copy(source, target, true));
        while (!copy.IsCompleted)
        {
            yield return null;
        }
        if (copy.IsFaulted)
        {
            Debug.LogErrorFormat("copy {0} -> {1} failed: {2}", source, target, copy.Exception.InnerException.Message);
        }
    }
}
