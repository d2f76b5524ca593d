namespace HardwareInterface.TQ
{
    /// <summary>
    /// Downloads the file's HTTP URL through UNDLTool, as LORVEVEX does; nothing goes to the camera.
    /// </summary>
    public class REQ_REQUEST_FILE_CMD : LORVEVEX.REQ_REQUEST_FILE_CMD
    {
    }
}
