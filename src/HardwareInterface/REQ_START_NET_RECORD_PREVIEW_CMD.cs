/*
 * Adds no members to HardwareCommandBase; all behaviour is inherited unchanged.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class REQ_START_NET_RECORD_PREVIEW_CMD : HardwareCommandBase
    {
        public REQ_START_NET_RECORD_PREVIEW_CMD()
        {
        }
    }
}
