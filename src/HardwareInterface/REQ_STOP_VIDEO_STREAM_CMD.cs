/*
 * Adds no members to HardwareCommandBase; all behaviour is inherited unchanged.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class REQ_STOP_VIDEO_STREAM_CMD : HardwareCommandBase
    {
        public REQ_STOP_VIDEO_STREAM_CMD()
        {
        }
    }
}
