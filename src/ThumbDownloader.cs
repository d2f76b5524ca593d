using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// 负责根据本地路径下载图片
/// </summary>
public class ThumbDownloader : MonoBehaviour
{
    /// <summary>
    /// Cache from file path to texture, shared by the coroutine and the thread loop.
    /// </summary>
    static Dictionary<string, Texture2D> mNameToTexture = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Pending paths in request order. GetTextureFormName keeps out duplicates, and StartDownload
    /// removes entries from the front.
    /// </summary>
    static List<string> mDownloadList = new List<string>();
    static List<Downloader> mDownloader = new List<Downloader>();
    /// <summary>
    /// Paths in the order StartDownload cached them, used to pick the texture to evict.
    /// </summary>
    static Queue<string> mCacheOrder = new Queue<string>();

    /// <summary>
    /// Loop body: takes the first Downloader entry, decodes its bytes, caches the texture under its
    /// url, and sleeps 50 ms whenever the list is empty.
    /// </summary>
    static Thread mDownloadThread = new Thread(() =>
    {
        while (true)
        {
            if (mDownloader.Count > 0)
            {
                Downloader downloader = mDownloader[0];
                mDownloader.RemoveAt(0);

                byte[] bytes = downloader.bytes;
                Texture2D tex = null;
                // Input longer than a 54-byte header with the checked two-byte signature is read
                // as raw 24-bit pixels. The width is taken from offset 18 and the height from
                // offset 22.
                if (bytes.Length > 54 && bytes[0] == 0x42 && bytes[1] == 0x4D)
                {
                    // In this loop, the bytes after the header are copied as they are, with no
                    // per-row padding removal or channel reordering.
                    byte[] texBytes = new byte[bytes.Length - 54];
                    System.Array.Copy(bytes, 54, texBytes, 0, texBytes.Length);

                    int width = System.BitConverter.ToInt32(bytes, 18);
                    int height = System.BitConverter.ToInt32(bytes, 22);

                    tex = new Texture2D(width, height, TextureFormat.RGB24, false);
                    // 直接.LoadRawTextureData不能直接继承就的colors。
                    tex.LoadRawTextureData(texBytes);

                    // 解决color丢失相关颜色问题
                    Color32[] colors = tex.GetPixels32();
                    // 重新分配内存
                    tex.Resize(width, height, TextureFormat.RGB24, true);

                    // 还原颜色数据
                    tex.SetPixels32(colors);
                    tex.Apply(true);
                }
                else
                {
                    // Any other format goes through LoadImage, which resizes the 2x2 placeholder
                    // to the decoded image.
                    tex = new Texture2D(2, 2);
                    tex.LoadImage(bytes);
                }

                if (tex != null)
                {
                    // Keeps at most the last seven mip levels, the same reduction StartDownload
                    // uses.
                    int level = tex.mipmapCount - 7;
                    if (level > 0)
                    {
                        int w = Mathf.Max(1, tex.width >> level);
                        int h = Mathf.Max(1, tex.height >> level);
                        Texture2D newtex = new Texture2D(w, h, TextureFormat.RGB24, false);

                        newtex.SetPixels32(tex.GetPixels32(level));
                        newtex.Apply(false, true);
                        Destroy(tex);
                        tex = newtex;
                    }
                    mNameToTexture.Add(downloader.url, tex);

                    if (mNameToTexture.Count > 50)
                    {
                        // Evicts whichever entry the dictionary enumerates first.
                        Dictionary<string, Texture2D>.Enumerator oldest = mNameToTexture.GetEnumerator();
                        oldest.MoveNext();
                        KeyValuePair<string, Texture2D> tt = oldest.Current;
                        Destroy(tt.Value);
                        mNameToTexture.Remove(tt.Key);
                    }
                }
            }

            if (mDownloader.Count == 0)
            {
                Thread.Sleep(50);
            }
        }
    });

    /// <summary>
    /// One unit of work for the thread loop: the file path used as the cache key, and its raw
    /// bytes.
    /// </summary>
    public struct Downloader
    {
        public string url;//sdcard路径
        public byte[] bytes;
    }

    private static ThumbDownloader mInstance;
    /// <summary>
    /// Returns the instance that ran Awake most recently, or null before any has.
    /// </summary>
    public static ThumbDownloader getInstance()
    {
        return mInstance;
    }

    void Awake()
    {
        mInstance = this;
        // The coroutine runs on this component, so disabling or destroying it stops all loading.
        StartCoroutine(StartDownload());
    }

    /// <summary>
    /// On a miss, the path is queued once and null is returned. The same path can be queued again
    /// after a failed load or an eviction.
    /// </summary>
    public Texture2D GetTextureFormName(string url)
    {
        Texture2D tex;
        if (mNameToTexture.TryGetValue(url, out tex))
        {
            return tex;
        }

        if (!mDownloadList.Contains(url))
        {
            mDownloadList.Add(url);
        }

        return null;
    }

    static IEnumerator StartDownload()
    {
        while (true)
        {
            if (mDownloadList.Count > 0)
            {
                string url = mDownloadList[0];
                mDownloadList.RemoveAt(0);
                // Skips paths cached while they waited. The continue also skips the wait at the
                // bottom, so the next path starts in the same frame.
                if (mNameToTexture.ContainsKey(url))
                    continue;

                using (WWW www = new WWW("file://" + url))
                {
                    // Waits until the read finishes, so files load strictly one after another.
                    yield return www;

                    if (string.IsNullOrEmpty(www.error))
                    {
                        byte[] bytes = www.bytes;
                        Texture2D tex = null;
                        // Only this raw-bitmap branch creates a texture. Other formats leave tex
                        // null, so they are neither cached nor logged.
                        if (bytes.Length > 54 && bytes[0] == 0x42 && bytes[1] == 0x4D)
                        {
                            int width = System.BitConverter.ToInt32(bytes, 18);
                            int height = System.BitConverter.ToInt32(bytes, 22);

                            // Each stored row is padded to a multiple of four bytes. Example:
                            // width 3 gives 9 bytes, padded to (9+3)&~3 = 12.
                            int stride = (width * 3 + 3) & ~3;
                            byte[] texBytes = new byte[width * height * 3];
                            for (int y = 0; y < height; y++)
                                for (int x = 0; x < width; x++)
                                    for (int c = 0; c < 3; c++)
                                        texBytes[(y * width + x) * 3 + c] = bytes[54 + y * stride + x * 3 + 2 - c];

                            tex = new Texture2D(width, height, TextureFormat.RGB24, false);
                            tex.LoadRawTextureData(texBytes);

                            // 解决color丢失相关颜色问题
                            Color32[] colors = tex.GetPixels32();
                            // 重新分配内存
                            tex.Resize(width, height, TextureFormat.RGB24, true);

                            // 还原颜色数据
                            tex.SetPixels32(colors);
                            // Apply(true) rebuilds the mip chain from level 0, and
                            // GetPixels32(level) below reads from that chain.
                            tex.Apply(true);
                        }

                        if (tex != null)
                        {
                            // Example: 1920x1080 has 11 mip levels, so level is 4 and the cached
                            // texture becomes 120x67. Textures with seven or fewer levels keep
                            // their full size.
                            int level = tex.mipmapCount - 7;
                            if (level > 0)
                            {
                                int w = Mathf.Max(1, tex.width >> level);
                                int h = Mathf.Max(1, tex.height >> level);
                                Texture2D newtex = new Texture2D(w, h, TextureFormat.RGB24, false);

                                newtex.SetPixels32(tex.GetPixels32(level));
                                // The second argument makes the texture no longer readable, which
                                // frees its CPU-side pixel copy.
                                newtex.Apply(false, true);
                                Destroy(tex);
                                tex = newtex;
                            }
                            // Paths already cached are skipped above, so Add does not meet a
                            // path queued again before its first load finished.
                            mNameToTexture.Add(url, tex);
                            mCacheOrder.Enqueue(url);

                            // Past 50 textures the oldest one cached is destroyed and removed,
                            // so a texture still held elsewhere can be destroyed under it.
                            if (mNameToTexture.Count > 50 && mCacheOrder.Count > 0)
                            {
                                string oldestKey = mCacheOrder.Dequeue();
                                Texture2D oldestTex;
                                if (mNameToTexture.TryGetValue(oldestKey, out oldestTex))
                                {
                                    Destroy(oldestTex);
                                    mNameToTexture.Remove(oldestKey);
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("Download error : " + www.error);
                    }
                }
            }

            // Waits 0.05 s only when the queue is empty; otherwise the next path starts right
            // after the previous one finishes.
            if (mDownloadList.Count == 0)
            {
                yield return new WaitForSeconds(0.05f);
            }
        }
    }
}
