// Stand-in for the UMeng social-share SDK (customised with NativeShare). It is built into the app because NativeShare takes
// the app's RawFile. Nothing is shared: UMengShare reports success to its callback, NativeShare returns.
using HardwareInterface;
using UnityEngine;

public enum Platform
{
    FACEBOOK,
    WEIXIN,
    WEIXIN_CIRCLE,
    QQ,
    QZONE,
    YOUTUBE,
    SINA,
    GALLERY,
}

public static class Social
{
    public delegate void ShareDelegate(Platform platform, int stCode, string errorMsg);

    public static void UMengShare(Platform platform, string title, string pic, string text, string url, ShareDelegate callback)
    {
        Debug.Log("Social.UMengShare (stand-in, not shared): " + platform + " " + url);
        if (callback != null)
            callback(platform, 200, string.Empty);
    }

    public static void NativeShare(Platform platform, RawFile file)
    {
        Debug.Log("Social.NativeShare (stand-in, not shared): " + platform + " " + file.getLocation());
    }
}
