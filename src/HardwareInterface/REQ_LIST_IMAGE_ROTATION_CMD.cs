/*
 * Adds no members to HardwareCommandBase; all behaviour is inherited unchanged.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class REQ_LIST_IMAGE_ROTATION_CMD : HardwareCommandBase
    {
        public REQ_LIST_IMAGE_ROTATION_CMD()
        {
        }
    }
}
