using System;

public class UNIOCtrlDefs
{
    public class AW_cdr_wifi_setting
    {
        public static int getTotalSize()
        {
            return 64 + 64 + 64;
        }


        /// <summary>
        /// Three fixed 64-byte fields at offsets 0, 64 and 128, zero-padded. Each input must fit in
        /// 64 bytes.
        /// </summary>
        public static byte[] combindContent(byte[] ssid,  byte[] oldPwd , byte[] newPwd)
        {
            byte[] ret = new byte[getTotalSize()];
            Array.Copy(ssid, 0, ret, 0, ssid.Length);
            Array.Copy(oldPwd, 0, ret, 64, oldPwd.Length);
            Array.Copy(newPwd, 0, ret, 64 + 64, newPwd.Length);
            return ret;
        }
    }
}
