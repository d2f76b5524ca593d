/*
 * Adds no members to HardwareCommandBase; all behaviour is inherited unchanged.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class REQ_LED_ON_OFF_CMD : HardwareCommandBase
    {
        public REQ_LED_ON_OFF_CMD()
        {
        }
    }
}
