/*
 * Adds no members to HardwareCommandBase; all behaviour is inherited unchanged.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class REQ_GET_BAT_CAPABILITY_CMD : HardwareCommandBase
    {
        public REQ_GET_BAT_CAPABILITY_CMD()
        {
        }
    }
}
