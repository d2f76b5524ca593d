/*
 * Adds no members to HardwareCommandBase; all behaviour is inherited unchanged.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class REQ_RTSP_STOP_CMD : HardwareCommandBase
    {
        public REQ_RTSP_STOP_CMD()
        {
        }
    }
}
