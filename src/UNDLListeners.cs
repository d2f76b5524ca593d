// Callbacks of one download, keyed by the file's name (UNDLTool calls them; the request-file commands implement them).
public interface UNDLToolCallbackListener
{
    void downloadStartRtn(string fileName);
    void downloadProgressRtn(string fileName, float progress);
    void downloadSuccessRtn(string fileName);
    void downloadFailRtn(string fileName, string error);
    void downloadCancelRtn(string fileName);
    void downloadExceptionRtn(string fileName);
    void downloadallSuccess(string fileName);
}

// A runnable reports its status tag (UNDLTool.TAG_DOWNLOAD_*) to the tool that queued it.
public interface UNDLRunnableListener
{
    void downloadRtn(int tag, UNDLRunnable runnable);
}
