/*
 * Adds no members to HardwareCommandBase; all behaviour is inherited unchanged.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class REQ_SET_WHITE_BALANCE_CMD : HardwareCommandBase
    {
        public REQ_SET_WHITE_BALANCE_CMD()
        {
        }
    }
}
