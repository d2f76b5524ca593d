namespace HardwareInterface
{
    public partial class RawDevice
    {
        // Device option indices of the timed photo setting (0 = off).
        public enum EPictureTimeTake
        {
            epc_OFF,
            epc_three,
            epc_five,
            epc_Ten,
            epc_Twen,
        }

        // Device option indices of the automatic photo setting (0 = off).
        public enum EntomationTimeTake
        {
            entc_OFF,
            entc_three,
            entc_Tent,
            entc_twen,
            entc_thirty,
            entc_sixty,
        }
    }

    public partial class RSP_RECORD_STATUS_CMD
    {
        // The device reports 1 while a recording is in progress.
        public enum ENUM_RECORD_STATE
        {
            ERSE_PROGRESS = 1,
        }
    }
}
