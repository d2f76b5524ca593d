/*
 * Reads the battery level from the reply's first parameter, converts it to float with ToFloat, and
 * stores it on the connected device under the battery-capacity command; input that is not an IOMsg
 * is ignored.
 */
namespace HardwareInterface.TQ
{
    public class RSP_GET_BAT_CAPABILITY_CMD : HardwareInterface.RSP_GET_BAT_CAPABILITY_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg!=null)
            {
                string type = iomsg.GetParam(0);
                float BatState = type.ToFloat();
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_GET_BAT_CAPABILITY, BatState);
            }
            
        }
    }
}
