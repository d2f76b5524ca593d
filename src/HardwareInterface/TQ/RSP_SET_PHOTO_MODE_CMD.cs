/*
 * Marks photo mode as set for any IOMsg reply and calls the base handler with null; other input is
 * ignored.
 */
namespace HardwareInterface.TQ
{
    public class RSP_SET_PHOTO_MODE_CMD : global::HardwareInterface.RSP_SET_PHOTO_MODE_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                _State = ECONNTECTSTATE.ECS_SUCCESS;
                base.ProcessRsp(null);
            }
        }
    }
}
