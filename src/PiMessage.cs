/*
 * Bridges to platform code. Windows, macOS and iOS use P/Invoke into a native library, and Android
 * uses JNI calls through the current activity. Awake caches that activity, so on Android
 * getCurrentSSID returns an empty string until Awake has run. The disk space methods use the
 * native library on iOS and StatFs on Android, and return long.MaxValue on any other platform.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class PiMessage : MonoBehaviour
{
    /// <summary>
    /// Set only on Android, in Awake; it stays null on other platforms.
    /// </summary>
    public static AndroidJavaObject mCurrentActivity;

    /// <summary>  
    /// Import ipcamera.dll  
    /// </summary>  
    public const string dllName = "ipcamera";

    /// <summary>
    /// Returns a pointer to an ANSI string, which getCurrentSSID reads with
    /// Marshal.PtrToStringAnsi.
    /// </summary>
    [DllImport(dllName, EntryPoint = "GetWindowsSSID")]
    static extern IntPtr GetWindowsSSID();

    [DllImport(dllName, EntryPoint = "OpenSelectDirectoryDialog")]
    public static extern IntPtr OpenSelectDirectoryDialog(byte[] hello);

    [DllImport(dllName, EntryPoint = "SaveTextureToAlbum")]
    public static extern void SaveTextureToAlbum(string path);

    [DllImport(dllName, EntryPoint = "JumpToFacebookApp")]
    public static extern void JumpToFacebookApp();

    [DllImport(dllName, EntryPoint = "JumpToYoutubeApp")]
    public static extern void JumpToYoutubeApp();

    [DllImport(dllName, EntryPoint = "TotalDiskSpace")]
    public static extern long TotalDiskSpace();

    [DllImport(dllName, EntryPoint = "FreeDiskSpace")]
    public static extern long FreeDiskSpace();

    void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The using block disposes only the JNI class reference. The activity object it
            // returns is kept in the static field.
            using (AndroidJavaClass unity_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                mCurrentActivity = unity_class.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }
    }

    /// <summary>
    /// Gets the current wi-fi ssid.
    /// </summary>
    /// <returns>The current wi-fi ssid.</returns>
    public static string getCurrentSSID()
    {
        String ssid = string.Empty;
        // The native SSID call is used on Windows, macOS and iOS. Android goes through
        // WifiManager, and any other platform returns an empty string.
        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ssid = Marshal.PtrToStringAnsi(GetWindowsSSID());
        }
        else if (Application.platform == RuntimePlatform.Android && mCurrentActivity != null)
        {
            // The "wifi" system service is Android's WifiManager, and getConnectionInfo describes
            // the current connection.
            AndroidJavaObject wifiManager = mCurrentActivity.Call<AndroidJavaObject>("getSystemService", "wifi");
            AndroidJavaObject wifiInfo = wifiManager.Call<AndroidJavaObject>("getConnectionInfo");

            if (wifiInfo != null)
            {
                ssid = wifiInfo.Call<String>("getSSID");
                if (ssid == null)
                {
                    ssid = string.Empty;
                }
                else
                {
                    // Android can report the SSID wrapped in double quotes; trimming them gives
                    // the bare name.
                    ssid = ssid.Trim('"');
                }
            }
        }
        return ssid;
    }

    /// <summary>
    /// Off Android, returns the fixed value 16 without querying anything.
    /// </summary>
    public static int GetAndroidAPILevel()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                return version.GetStatic<int>("SDK_INT");
            }
        }
        return 16;
    }

    // 获取storage第一个SD卡目录的大小
    public static long GetTotalDiskSpace()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return TotalDiskSpace();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
            {
                string path = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory").Call<string>("getPath");
                AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", path);
                // The Long getters exist from API level 18. Older devices use the int getters,
                // cast to long before multiplying.
                if (GetAndroidAPILevel() >= 18)
                {
                    // ANDROID 4.3 及以上系统 ，使用 ID：getBlockSizeLong() 获取每个Block占多少字节
                    long blockSize = statFs.Call<long>("getBlockSizeLong");
                    // 使用 ID：getBlockCountLong() 获取Block总数
                    long totalSize = statFs.Call<long>("getBlockCountLong");
                    return blockSize * totalSize;
                }
                else
                {
                    int blockSize = statFs.Call<int>("getBlockSize");
                    int totalSize = statFs.Call<int>("getBlockCount");
                    // The cast avoids int overflow: 4096-byte blocks times 1,000,000 blocks is
                    // 4,096,000,000, which is above int.MaxValue.
                    return (long)blockSize * totalSize;
                }
            }
        }

        return long.MaxValue;
    }

    // 获取storage第一个SD卡目录的空闲空间
    public static long GetFreeDiskSpace()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return FreeDiskSpace();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
            {
                string path = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory").Call<string>("getPath");
                AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", path);
                if (GetAndroidAPILevel() >= 18)
                {
                    // ANDROID 4.3 及以上系统 ，使用 ID：getBlockSizeLong() 获取每个Block占多少字节
                    long blockSize = statFs.Call<long>("getBlockSizeLong");
                    // 使用 ID：getAvailableBlocksLong() 获取可用的Block数量
                    long avaliableSize = statFs.Call<long>("getAvailableBlocksLong");
                    return blockSize * avaliableSize;
                }
                else
                {
                    int blockSize = statFs.Call<int>("getBlockSize");
                    int avaliableSize = statFs.Call<int>("getAvailableBlocks");
                    // Cast to long before multiplying for the same overflow reason as the
                    // total-size version.
                    return (long)blockSize * avaliableSize;
                }
            }
        }

        return long.MaxValue;
    }
}
