namespace HardwareInterface.USB
{
    /// <summary>
    /// The reply to REQ_TAKE_PHOTO_CMD, registered for USB so the capture screen hears it.
    /// </summary>
    public class RSP_TAKE_PHOTO_CMD : HardwareInterface.RSP_TAKE_PHOTO_CMD
    {
    }
}
