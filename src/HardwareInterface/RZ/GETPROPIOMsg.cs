/*
 * Message class GETPROP; formatting and reply parsing come from IOMsg unchanged.
 */
namespace HardwareInterface.RZ
{
    public class GETPROPIOMsg : IOMsg
    {
        public GETPROPIOMsg()
        {
        }
    }
}
