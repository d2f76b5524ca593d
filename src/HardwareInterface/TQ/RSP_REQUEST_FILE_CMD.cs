namespace HardwareInterface.TQ
{
    /// <summary>
    /// Reports UNDLTool's download callbacks, as LORVEVEX does.
    /// </summary>
    public class RSP_REQUEST_FILE_CMD : LORVEVEX.RSP_REQUEST_FILE_CMD
    {
    }
}
