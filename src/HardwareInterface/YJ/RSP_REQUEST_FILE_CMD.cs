namespace HardwareInterface.YJ
{
    /// <summary>
    /// Same download queue and reports as the Jalvator command: StartDownload fetches the file over
    /// HTTP from its URL (the file list's baseUrl) into the media path through UNDLTool.
    /// </summary>
    public class RSP_REQUEST_FILE_CMD : Jalvator.RSP_REQUEST_FILE_CMD
    {
    }
}
