/*
 * Uses the base photo-quality response handling unchanged.
 */
namespace HardwareInterface.TQ
{
    public class RSP_SET_PHOTO_QUALITY_CMD : global::HardwareInterface.RSP_SET_PHOTO_QUALITY_CMD
    {
    }
}
