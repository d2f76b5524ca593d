/*
 * Discards the received message and runs the base response handler with null instead.
 */
namespace HardwareInterface.RZ
{
    public class RSP_SET_BRIGHTNESS_CMD : HardwareInterface.RSP_SET_BRIGHTNESS_CMD
    {
        public RSP_SET_BRIGHTNESS_CMD()
        {
        }

        public override void ProcessRsp(object rawiomsg)
        {
            base.ProcessRsp(null);
        }
    }
}
