/*
 * Exposure response with no overrides; all of its behavior comes from the base class.
 */
namespace HardwareInterface.TQ
{
    public class RSP_SET_EXPOSURE_CMD : HardwareInterface.RSP_SET_EXPOSURE_CMD
    {

    }
}
