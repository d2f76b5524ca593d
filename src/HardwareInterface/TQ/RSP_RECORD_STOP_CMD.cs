/*
 * TQ's REQ_RECORD_STOP_CMD runs this reply with null before building its own message.
 */
namespace HardwareInterface.TQ
{
    public class RSP_RECORD_STOP_CMD : global::HardwareInterface.RSP_RECORD_STOP_CMD
    {
    }
}
