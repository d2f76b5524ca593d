/*
 * Acknowledges a time-sync reply by running the base handler with null; the content of the
 * device's reply is never read.
 */
namespace HardwareInterface.TQ
{
    public class RSP_SYNC_TIME_CMD : HardwareInterface.RSP_SYNC_TIME_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            //应该无需解析 设备返回的时间
            base.ProcessRsp(null);
        }
    }
}
