/*
 * Runs one download as a coroutine. It checks the UNDLFile fields, creates the target directory,
 * and reports the start. It then has WebClient write to a temporary file and polls every 0.5 s to
 * pass progress to the listener. The WebClient callbacks, and the Android proxy callbacks, report
 * only through mMessage, which is exchanged atomically. The coroutine's loop ends when the
 * WebClient completion callback sets the static client to null. The temp file is then renamed or
 * deleted, and the final code is reported. The client is static, so all instances share it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Net;
using System.ComponentModel;
using System.Collections.Generic;
using HardwareInterface;

/// <summary>
/// 任务执行体
/// </summary>
public class UNDLRunnable
{
    /// <summary>
    /// Codes passed to downloadRtn. mMessage holds them too, with 0 meaning nothing pending.
    /// </summary>
    private const int TAG_DOWNLOAD_SUCCESS = 100;
    private const int TAG_DOWNLOAD_CANCEL = 101;
    private const int TAG_DOWNLOAD_FAIL = 102;
    private const int TAG_DOWNLOAD_START = 103;
    private const int TAG_DOWNLOAD_PROGRESS = 104;

    UNDLFile dlFile; //下载任务

    float dlProgress = 0f;

    UNDLRunnableListener runnableListener; //监听下载进度
    public UNDLToolCallbackListener callbackListener; //回调监听

    /// <summary>
    /// Shared by every instance. Each run disposes whatever client is already there before creating
    /// its own.
    /// </summary>
    static WebClient mClient;
    static AndroidJavaObject mAndroidDLClient;

    /// <summary>
    /// 0 means idle and 104 means progress not yet reported. Progress callbacks set 104 only from
    /// 0, the run loop swaps 104 back to 0 after reporting, and completion writes a final code
    /// directly.
    /// </summary>
    private int mMessage;

    public string dlError = string.Empty;

    public UNDLRunnable(UNDLFile file, UNDLToolCallbackListener cb, UNDLRunnableListener listener)
    {
        this.dlFile = file;
        this.runnableListener = listener;
        callbackListener = cb;
    }

    public UNDLFile getDlFile()
    {
        return dlFile;
    }

    /// <summary>
    /// Cancels the shared client, whichever runnable started it. Its completion callback then
    /// records TAG_DOWNLOAD_CANCEL.
    /// </summary>
    public void cancelDownload()
    {
        Debug.Log("cancelDownload() name = " + dlFile.getName());
        if (mClient != null)
        {
            mClient.CancelAsync();
        }
    }

    /// <summary>
    /// Each failed check sets dlError, reports TAG_DOWNLOAD_FAIL when a listener exists, and ends
    /// before any client is created.
    /// </summary>
    public IEnumerator run()
    {
        if (dlFile == null)
        {
            dlError = "dlFile == null!";
            if (runnableListener != null)
            {
                Debug.Log("**********dlFile null");
                runnableListener.downloadRtn(TAG_DOWNLOAD_FAIL, this);
            }
            yield break;
        }
        if (String.IsNullOrEmpty(dlFile.getPath()))
        {
            dlError = "dlFile==null!";
            if (runnableListener != null)
            {
                runnableListener.downloadRtn(TAG_DOWNLOAD_FAIL, this);
            }
            yield break;
        }
        if (String.IsNullOrEmpty(dlFile.getUrl()))
        {
            dlError = "dlFile url is null!";
            if (runnableListener != null)
            {
                runnableListener.downloadRtn(TAG_DOWNLOAD_FAIL, this);
            }
            yield break;
        }
        if (String.IsNullOrEmpty(dlFile.getName()))
        {
            dlError = "dlFile name is null!";
            if (runnableListener != null)
            {
                runnableListener.downloadRtn(TAG_DOWNLOAD_FAIL, this);
            }
            yield break;
        }
        string path = dlFile.getPath();
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        // The start is reported only when a listener exists, after a 0.1 s wait.
        if (runnableListener != null)
        {
            yield return new WaitForSeconds(0.1f);
            runnableListener.downloadRtn(TAG_DOWNLOAD_START, this);
        }

        // Example: path "d" and name "a.mp4" give "d/a.mp4". The temp name adds the local
        // service's temp tag, and the final name appears only after a successful rename.
        string fileName = dlFile.getPath() + "/" + dlFile.getName();
        string tempFileName = fileName + MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetTempTag();

        if (mClient != null)
        {
            mClient.Dispose();
        }
        mClient = new WebClient();

        mClient.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadFileCompletedCallback);
        mClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressChangedCallback);
        try
        {
            // DownloadFileAsync returns at once, so only synchronous errors land here, such as an
            // invalid URI thrown by new Uri.
            mClient.DownloadFileAsync(new Uri(dlFile.getUrl()), tempFileName);
        }
        catch (Exception ex)
        {
            dlError = ex.ToString();
            if (runnableListener != null)
            {
                runnableListener.downloadRtn(TAG_DOWNLOAD_FAIL, this);
            }
            yield break;
        }

        // Leaves the loop only once mClient is null, which the completion callback sets.
        while (true)
        {
            if (mClient == null)
            {
                Debug.LogWarning("********** mClient == null: ");
                break;
            }
            // Atomically turns 104 into 0 and reports progress once. A final code is left as it
            // is, so it survives for the report after the loop.
            if (System.Threading.Interlocked.CompareExchange(ref mMessage, 0, TAG_DOWNLOAD_PROGRESS) == TAG_DOWNLOAD_PROGRESS)
            {
                runnableListener.downloadRtn(TAG_DOWNLOAD_PROGRESS, this);
            }
            yield return new WaitForSeconds(0.5f);
        }

        // On success, an existing file is replaced by the temp file. On failure or cancel, the
        // temp file is removed. The final code is reported either way.
        if (File.Exists(tempFileName))
        {
            if (mMessage == TAG_DOWNLOAD_SUCCESS)
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                File.Move(tempFileName, fileName);
            }
            else
            {
                File.Delete(tempFileName);
            }
        }
        runnableListener.downloadRtn(mMessage, this);
    }

    /// <summary>
    /// Maps the result to a final code: an error wins over cancellation. It then disposes the
    /// static client and sets it to null, which ends run's loop.
    /// </summary>
    public void DownloadFileCompletedCallback(object sender, AsyncCompletedEventArgs e)
    {
        Debug.Log("DL complete");
        if (e.Error != null)
        {
            dlError = e.Error.ToString();
            mMessage = TAG_DOWNLOAD_FAIL;
        }
        else if (e.Cancelled)
        {
            mMessage = TAG_DOWNLOAD_CANCEL;
        }
        else
        {
            mMessage = TAG_DOWNLOAD_SUCCESS;
        }
        mClient.Dispose();
        mClient = null;
    }

    void DownloadProgressChangedCallback(object sender, DownloadProgressChangedEventArgs e)
    {
        // Converts WebClient's 0–100 percentage to a fraction: 45 becomes 0.45.
        dlProgress = e.ProgressPercentage / 100f;
        dlFile.setProgress(dlProgress);
        // Only replaces 0, so neither a pending progress flag nor a final code is overwritten.
        System.Threading.Interlocked.CompareExchange(ref mMessage, TAG_DOWNLOAD_PROGRESS, 0);
    }

    /// <summary>
    /// Andriod下载回调
    /// </summary>
    /// <param name="isCancelled"></param>
    /// <param name="error"></param>
    void AndroidDLCompletedCallback(bool isCancelled, String error)
    {
        // Uses the same code mapping as the WebClient callback: a non-empty error string wins over
        // isCancelled.
        Debug.Log("androidDL complete");
        if (!String.IsNullOrEmpty(error))
        {
            mMessage = TAG_DOWNLOAD_FAIL;
            Debug.LogFormat("********** TAG_DOWNLOAD_FAIL mAndroidClientNull: {0} mMessage:{1} name:{2}", mAndroidDLClient == null, mMessage, dlFile.getName());
        }
        else if (isCancelled)
        {
            mMessage = TAG_DOWNLOAD_CANCEL;
            Debug.LogFormat("********** TAG_DOWNLOAD_CANCEL mMessage:{0} name:{1}", mMessage, dlFile.getName());
        }
        else
        {
            mMessage = TAG_DOWNLOAD_SUCCESS;
            Debug.LogFormat("********** TAG_DOWNLOAD_SUCCESS mAndroidClientNull:{0} mMessage:{1} name:{2}", mAndroidDLClient == null, mMessage, dlFile.getName());
        }
        Debug.LogFormat("set state", mMessage);
        mAndroidDLClient = null;
    }

    /// <summary>
    /// The progress is already a fraction, computed by the Java-side listener proxy.
    /// </summary>
    public void AndroidDLProgressChangeCallback(float progress)
    {
        dlProgress = progress;
        dlFile.setProgress(progress);
        System.Threading.Interlocked.CompareExchange(ref mMessage, TAG_DOWNLOAD_PROGRESS, 0);
    }

    /// <summary>
    /// Andriod端回调类
    /// </summary>
    public class AndroidDownloadListener : AndroidJavaProxy
    {
        /// <summary>
        /// Must be set through setContext before Java calls into the proxy, because both callbacks
        /// dereference it.
        /// </summary>
        UNDLRunnable context;
        /// <summary>
        /// The base constructor binds this proxy to the named Java listener interface.
        /// </summary>
        public AndroidDownloadListener() : base("com.pi.xdv360.androiddownload.DownloadListener") { }
        public void setContext(UNDLRunnable context) { this.context = context; }

        public void onComplete(bool isCancelled, String error)
        {
            context.AndroidDLCompletedCallback(isCancelled, error);
            Debug.LogFormat("androidDL complete -> error:{0} name:{1} mMessage:{2}", string.IsNullOrEmpty(error) ? "no error" : error, context.dlFile.getName(), context.mMessage);
        }

        public void onProgressChanged(long dlbytes)
        {
            // Example: 512 bytes of a 2048-byte file gives 0.25. With a file size of 0, float
            // division yields infinity or NaN rather than throwing.
            float progress = (float)dlbytes / (float)context.dlFile.getFile_size();
            context.AndroidDLProgressChangeCallback(progress);
        }
    }

}
