/*
 * Static, stateless helpers for path text, size formatting and file moves, with the same bodies as
 * the static helpers on HardwareInterfaceManager.
 */
using System.IO;
using UnityEngine;

public class MiscHelper
{
    /// <summary>
    /// Returns 1 for 0 and 0 for any other value.
    /// </summary>
    public static int getOppValue(int value)
    {
        if (value == 0)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Logs a null path but still calls the directory APIs, and Directory.CreateDirectory then
    /// throws for null.
    /// </summary>
    public static void checkDir(string filePath)
    {
        if (filePath == null)
        {
            Debug.LogError("checkDir() filePath == null!");
        }
        if (!Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
        }
    }


    /// <summary>
    /// 获取文件的扩展名不带 .
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static string getExtensionName(string filename)
    {
        // "a.png" gives "png". A name with no text after its last dot is returned whole, and null
        // or "" gives an empty string.
        if ((filename != null) && (filename.Length > 0))
        {
            int i = filename.LastIndexOf('.');

            if ((i > -1) && (i < (filename.Length - 1)))
            {
                return filename.Substring(i + 1);
            }
        }
        else
        {
            return string.Empty;
        }
        return filename;
    }

    /// <summary>
    /// 获取去掉后缀名的文件名
    /// </summary>
    /// <param name="filename"></param>
    /// <returns>path/file</returns>
    public static string getFileNameNoEx(string filename)
    {
        // Drops everything from the last dot, keeping the directory: "x/a.png" gives "x/a".
        if ((filename != null) && (filename.Length > 0))
        {
            int i = filename.LastIndexOf('.');

            if ((i > -1) && (i < (filename.Length)))
            {
                return filename.Substring(0, i);
            }
        }
        return filename;
    }

    /// <summary>
    /// Example: 1,048,576 bytes gives "1M", rounded to two decimals.
    /// </summary>
    public static string getFileSizeInByte2M(long size)
    {
        string fileSizeStr = string.Empty;
        float sizef = 0;

        sizef = size / 1024f / 1024f;///M
        sizef = Mathf.Round(sizef * 100) / 100;

        fileSizeStr = sizef + "M";

        return fileSizeStr;
    }

    /// <summary>
    /// Divides once by 1024, treating the input as megabytes: 512 gives "0.5GB".
    /// </summary>
    public static string getFileSizeInM2G(long size)
    {
        string fileSizeStr = string.Empty;
        float sizef = 0;

        sizef = (float)(size / 1024.0);///M
        sizef = Mathf.Round(sizef * 100) / 100;

        fileSizeStr = sizef + "GB";

        return fileSizeStr;
    }

    /// <summary>
    /// Example: 1,073,741,824 bytes gives "1G".
    /// </summary>
    public static string FormatFileSize(long size)
    {
        string fileSizeStr = string.Empty;
        float sizef = 0;

        sizef = size / 1024f / 1024f / 1024f;
        sizef = Mathf.Round(sizef * 100) / 100;

        fileSizeStr = sizef + "G";

        return fileSizeStr;
    }

    /// <summary>
    /// Performs a move. It replaces any existing destination and creates its directory, and returns
    /// false on a missing source or an exception.
    /// </summary>
    public static bool copyFile(string from, string to)
    {
        if (!File.Exists(from))
        {
            Debug.LogError(from + " can't find!");
            return false;
        }

        FileInfo tof = new FileInfo(to);

        if (tof.Exists)
        {
            tof.Delete();
        }

        if (!tof.Directory.Exists)
        {
            tof.Directory.Create();
        }

        try
        {
            File.Move(from, to);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }
}
