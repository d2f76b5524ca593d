using HardwareInterface;

namespace HardwareInterface.Jalvator
{
    /// <summary>
    /// Uses only base behaviour; the Jalvator reply is parsed in RSP_GET_CONFIG_CMD.
    /// </summary>
    public class REQ_GET_CONFIG_CMD : HardwareInterface.REQ_GET_CONFIG_CMD
    {
        public REQ_GET_CONFIG_CMD()
            : base()
        {   
        }   
    }
}
