using CoreFramework;

namespace HardwareInterface.USB
{
    /// <summary>
    /// The plugin has reported the camera: it is marked as found and online, the listeners hear of
    /// it, and the capture screen opens.
    /// </summary>
    public class RSP_SEARCH_DEVICE_CMD : HardwareInterface.RSP_SEARCH_DEVICE_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            _State = ESEARCHSTATE.ECS_FIND_DEVICE;
            MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(true);
            base.ProcessRsp(rawiomsg);
            Simple_Msg.Send<V2V_Show_CaptureCenter>();
        }
    }
}
