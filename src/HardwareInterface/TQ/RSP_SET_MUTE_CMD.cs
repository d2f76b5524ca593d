/*
 * Mute response with no overrides; it keeps the base class behavior unchanged.
 */
namespace HardwareInterface.TQ
{
    public class RSP_SET_MUTE_CMD : HardwareInterface.RSP_SET_MUTE_CMD
    {

    }
}
