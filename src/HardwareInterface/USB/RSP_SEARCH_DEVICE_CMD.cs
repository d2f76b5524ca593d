namespace HardwareInterface.USB
{
    /// <summary>
    /// The plugin has reported the camera: handled as RZ's plugin report is (found, online, announced,
    /// capture screen).
    /// </summary>
    public class RSP_SEARCH_DEVICE_CMD : HardwareInterface.RZ.RSP_SEARCH_DEVICE_CMD
    {
    }
}
