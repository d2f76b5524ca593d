/*
 * Message class PAIRING; it adds nothing to IOMsg's formatting or parsing.
 */
namespace HardwareInterface.RZ
{
    public class PAIRINGIOMsg : IOMsg
    {
        public PAIRINGIOMsg()
        {
        }
    }
}
