/*
 * Adds no members to HardwareCommandBase; all behaviour is inherited unchanged.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class REQ_FIRMWARE_VERSION_CMD : HardwareCommandBase
    {
        public REQ_FIRMWARE_VERSION_CMD()
        {
        }
    }
}
