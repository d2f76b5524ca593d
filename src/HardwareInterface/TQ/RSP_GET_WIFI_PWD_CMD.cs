/*
 * Stores the device's Wi-Fi reply on the connected device as a Hashtable, with key "wifiName" from
 * parameter 0 and "pwd" from parameter 1, under the get-Wi-Fi-password command. Input that is not
 * an IOMsg is ignored.
 */
namespace HardwareInterface.TQ
{
    public class RSP_GET_WIFI_PWD_CMD : HardwareInterface.RSP_GET_WIFI_PWD_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                string wifiName = iomsg.GetParam(0);
                string pwd = iomsg.GetParam(1);
                System.Collections.Hashtable hb = new System.Collections.Hashtable();
                hb["wifiName"] = wifiName; 
                hb["pwd"] =pwd; 
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_GET_WIFI_PWD, hb);
            }
        }

    }
}
