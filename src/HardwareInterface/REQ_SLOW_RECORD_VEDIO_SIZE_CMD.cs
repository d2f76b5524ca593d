/*
 * Adds no members to HardwareCommandBase; all behaviour is inherited unchanged.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class REQ_SLOW_RECORD_VEDIO_SIZE_CMD : HardwareCommandBase
    {
        public REQ_SLOW_RECORD_VEDIO_SIZE_CMD()
        {
        }
    }
}
