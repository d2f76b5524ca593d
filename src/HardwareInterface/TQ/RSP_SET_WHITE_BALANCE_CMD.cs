/*
 * White-balance response that adds nothing to its base class behavior.
 */
namespace HardwareInterface.TQ
{
    public class RSP_SET_WHITE_BALANCE_CMD : HardwareInterface.RSP_SET_WHITE_BALANCE_CMD
    {
        

    }
}
