/*
 * Adds no members to HardwareCommandBase; all behaviour is inherited unchanged.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class REQ_FACTORY_RESET_CMD : HardwareCommandBase
    {
        public REQ_FACTORY_RESET_CMD()
        {
        }
    }
}
