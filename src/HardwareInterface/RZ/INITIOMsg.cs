/*
 * Message class INIT; it inherits IOMsg's request and reply handling unchanged.
 */
namespace HardwareInterface.RZ
{
    public class INITIOMsg : IOMsg
    {
        public INITIOMsg()
        {
        }
    }
}
