/*
 * Mutable record of one download task: its file name, source URL, target directory, progress and
 * expected size, read and changed through get/set pairs.
 */
using UnityEngine;

/// <summary>
/// 任务实体类
/// </summary>
public class UNDLFile
{
    private string name; //文件名字
    private string url; //下载请求URL
    /// <summary>
    /// A directory; UNDLRunnable appends "/" and the name to build the file path.
    /// </summary>
    private string path; // 保存路径
    /// <summary>
    /// A fraction from 0 to 1, written by UNDLRunnable's progress callbacks.
    /// </summary>
    private float progress; // 下载进度
    /// <summary>
    /// Stays 0 with the three-argument constructor. The Android listener divides downloaded bytes
    /// by this value.
    /// </summary>
    private long file_size; // 文件大小

    public UNDLFile(string name, string url, string path)
    {
        this.name = name;
        this.url = url;
        this.path = path;
        file_size = 0;
    }

    public UNDLFile(string name, string url, string path, long file_size)
    {
        this.name = name;
        this.url = url;
        this.path = path;
        this.file_size = file_size;
    }

    public string getName()
    {
        return name;
    }
    public void setName(string name)
    {
        this.name = name;
    }
    public string getUrl()
    {
        return url;
    }
    public void setUrl(string url)
    {
        this.url = url;
    }
    public string getPath()
    {
        return path;
    }
    public void setPath(string path)
    {
        this.path = path;
    }
    public float getProgress()
    {
        return progress;
    }
    public void setProgress(float progress)
    {
        this.progress = progress;
    }
    public long getFile_size()
    {
        return file_size;
    }
    public void setFile_size(long file_size)
    {
        this.file_size = file_size;
    }

}
