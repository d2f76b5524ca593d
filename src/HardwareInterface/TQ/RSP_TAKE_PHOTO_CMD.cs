/*
 * Sets _Success only for an IOMsg reply but always calls the base handler; other input leaves
 * _Success untouched here.
 */
namespace HardwareInterface.TQ
{
    public class RSP_TAKE_PHOTO_CMD : global::HardwareInterface.RSP_TAKE_PHOTO_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                _Success = true;
            }
            base.ProcessRsp(rawiomsg);
        }
    }
}
