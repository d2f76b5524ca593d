/*
 * Message class KEEPALIVE, using IOMsg's formatting and reply parsing as they are.
 */
namespace HardwareInterface.RZ
{
    public class KEEPALIVEIOMsg : IOMsg
    {
        public KEEPALIVEIOMsg()
        {
        }
    }
}
