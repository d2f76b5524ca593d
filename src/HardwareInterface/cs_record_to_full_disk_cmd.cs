/*
 * Defines record-to-full-disk request and response commands; the response sends itself without the
 * base trace log, and sealing stops further overrides.
 */
namespace HardwareInterface
{
    public class REQ_RECORD_TO_FULL_DISK_CMD : HardwareCommandBase
    {
        public REQ_RECORD_TO_FULL_DISK_CMD() : base()
        {
        }
    }

    public class RSP_RECORD_TO_FULL_DISK_CMD : HardwareCommandBase
    {
        public RSP_RECORD_TO_FULL_DISK_CMD() : base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
