using System;
using System.Buffers.Binary;
using System.Text;

public class UNIOCtrlDefs
{
    // Little-endian int at offset o; bytes missing from a short reply read as 0.
    static int readInt(byte[] data, int o)
    {
        return data != null && data.Length >= o + 4 ? BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(o)) : 0;
    }

    // The fixed n-byte field at offset o (n < 0: up to the end of the data); missing bytes stay 0.
    static byte[] readBytes(byte[] data, int o, int n)
    {
        int have = data == null ? 0 : Math.Max(0, data.Length - o);
        byte[] ret = new byte[n < 0 ? have : n];
        if (have > 0)
            Array.Copy(data, o, ret, 0, Math.Min(ret.Length, have));
        return ret;
    }

    static byte[] ints(params int[] values)
    {
        byte[] ret = new byte[values.Length * 4];
        for (int i = 0; i < values.Length; i++)
            BinaryPrimitives.WriteInt32LittleEndian(ret.AsSpan(i * 4), values[i]);
        return ret;
    }

    // s zero-padded into a fixed field of n bytes (s must fit).
    static byte[] field(byte[] s, int n)
    {
        byte[] ret = new byte[n];
        Array.Copy(s, ret, s.Length);
        return ret;
    }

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

    // Request: int32 value at 0 (4 bytes); the callers pass exactly one int.
    public class AW_cdr_set_cmd
    {
        public static int getTotalSize()
        {
            return 4;
        }

        public static byte[] combindContent(int value)
        {
            return ints(value);
        }
    }

    // Reply: int32 value at 0, 0 = success (the callers read only this; plainest layout).
    public class AW_cdr_cmd_resp
    {
        public int value;

        public AW_cdr_cmd_resp(byte[] data)
        {
            value = readInt(data, 0);
        }
    }

    // Reply: 16 int32 settings at 0..60 in the order below (the order the callers read them: not fixed by them), then firmware_version char[32] at 64.
    public class AW_cdr_net_config
    {
        public int record_quality, record_duration, record_delayp, record_sound;
        public int photo_quality, photo_timetakephotos, photo_automatictakephotos, photo_motiontakephotos;
        public int exposure, white_balance, image_rotation, led_freq, led_on_off, screen_sleep, slow_record_switch, watermark;
        public byte[] firmware_version;

        public AW_cdr_net_config(byte[] data)
        {
            record_quality = readInt(data, 0);
            record_duration = readInt(data, 4);
            record_delayp = readInt(data, 8);
            record_sound = readInt(data, 12);
            photo_quality = readInt(data, 16);
            photo_timetakephotos = readInt(data, 20);
            photo_automatictakephotos = readInt(data, 24);
            photo_motiontakephotos = readInt(data, 28);
            exposure = readInt(data, 32);
            white_balance = readInt(data, 36);
            image_rotation = readInt(data, 40);
            led_freq = readInt(data, 44);
            led_on_off = readInt(data, 48);
            screen_sleep = readInt(data, 52);
            slow_record_switch = readInt(data, 56);
            watermark = readInt(data, 60);
            firmware_version = readBytes(data, 64, 32);
        }

        public string toString()
        {
            return "record_quality=" + record_quality + " record_duration=" + record_duration + " record_delayp=" + record_delayp
                + " record_sound=" + record_sound + " photo_quality=" + photo_quality + " photo_timetakephotos=" + photo_timetakephotos
                + " photo_automatictakephotos=" + photo_automatictakephotos + " photo_motiontakephotos=" + photo_motiontakephotos
                + " exposure=" + exposure + " white_balance=" + white_balance + " image_rotation=" + image_rotation + " led_freq=" + led_freq
                + " led_on_off=" + led_on_off + " screen_sleep=" + screen_sleep + " slow_record_switch=" + slow_record_switch
                + " watermark=" + watermark + " firmware_version=" + Encoding.UTF8.GetString(firmware_version).Trim('\0');
        }
    }

    // Reply, one chunk of a listing: int32 totalCnt at 0, int32 currentIndex at 4, then the zero-padded
    // "path:size;" text up to the end of the payload (chunk size and field order are not fixed by the callers).
    public class AW_cdr_get_file_list
    {
        public int totalCnt, currentIndex;
        public byte[] filelist;

        public AW_cdr_get_file_list(byte[] data)
        {
            totalCnt = readInt(data, 0);
            currentIndex = readInt(data, 4);
            filelist = readBytes(data, 8, -1);
        }

        public string toString()
        {
            return "totalCnt=" + totalCnt + " currentIndex=" + currentIndex + " filelist=" + Encoding.UTF8.GetString(filelist).Trim('\0');
        }
    }

    // Request and reply: the device-side file path, zero-terminated in char[256] at 0 (256 chosen: the callers do not fix it).
    public class AW_cdr_get_thumbnail
    {
        public byte[] path;

        public AW_cdr_get_thumbnail(byte[] data)
        {
            path = readBytes(data, 0, getTotalSize());
        }

        public static int getTotalSize()
        {
            return 256;
        }

        public static byte[] combindContent(byte[] path)
        {
            return field(path, getTotalSize());
        }
    }

    // Request: the device-side file path, zero-terminated in char[256] at 0 (256 chosen, as for AW_cdr_get_thumbnail).
    public class AW_cdr_handle_file
    {
        public static int getTotalSize()
        {
            return 256;
        }

        public static byte[] combindContent(byte[] path)
        {
            return field(path, getTotalSize());
        }
    }

    // Request: int32 year, month, day, hour, minute, second at 0, 4, ..., 20 (24 bytes), in the callers' argument order.
    public class AW_cdr_set_time
    {
        public static int getTotalSize()
        {
            return 6 * 4;
        }

        public static byte[] combindContent(int year, int month, int day, int hour, int minute, int second)
        {
            return ints(year, month, day, hour, minute, second);
        }
    }

    // Reply: int32 total at 0, int32 remain at 4 (the callers only compare them with 0; the unit is not fixed by them).
    public class AW_cdr_tf_capacity
    {
        public int total, remain;

        public AW_cdr_tf_capacity(byte[] data)
        {
            total = readInt(data, 0);
            remain = readInt(data, 4);
        }
    }

    // Reply: the Wi-Fi password, zero-terminated in char[64] at 0 (the field size of AW_cdr_wifi_setting).
    public class AW_wifi_pwd
    {
        public string wifi_pwd;

        public AW_wifi_pwd(byte[] data)
        {
            byte[] pwd = readBytes(data, 0, 64);
            int end = Array.IndexOf(pwd, (byte)0);
            wifi_pwd = Encoding.UTF8.GetString(pwd, 0, end < 0 ? pwd.Length : end);
        }
    }

    // Reply, one search hit per 36 bytes: UID char[20] at 0, IP char[16] at 20, both zero-terminated
    // (sizes chosen: a 20-character device UID, a dotted IPv4 text; the callers do not fix them).
    public class LanSearchInfo
    {
        public byte[] UID, IP;

        public LanSearchInfo(byte[] data, int offset)
        {
            UID = readBytes(data, offset, 20);
            IP = readBytes(data, offset + 20, 16);
        }

        public static int getTotalSize()
        {
            return 20 + 16;
        }
    }
}
