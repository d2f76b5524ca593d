/*
 * Adds no members to HardwareCommandBase; all behaviour is inherited unchanged.
 */
namespace HardwareInterface 
{
    using CoreFramework;

    public class RSP_GET_WIFI_PWD_CMD : HardwareCommandBase
    {
        public RSP_GET_WIFI_PWD_CMD()
        {
        }
    }
}
