using System;
using System.IO;
using System.Text;

namespace mpeg
{
    /// <summary>
    /// Stream and byte helpers for MP4 boxes; every number is big-endian, as MP4 stores it.
    /// </summary>
    public class IOUtil
    {
        public static FileStream GenFileStream(string path)
        {
            return new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
        }

        /// <summary>
        /// Reads exactly count bytes, or fewer only at the end of the stream.
        /// </summary>
        public static byte[] Read(Stream s, int count)
        {
            byte[] bs = new byte[count];
            int n = 0;
            while (n < count)
            {
                int r = s.Read(bs, n, count - n);
                if (r <= 0)
                {
                    Array.Resize(ref bs, n);
                    break;
                }
                n += r;
            }
            return bs;
        }

        public static short ReadShort(FileStream fs)
        {
            byte[] bs = Read(fs, 2);
            return (short)(bs[0] << 8 | bs[1]);
        }

        public static uint ReadUInt32(Stream s)
        {
            return BytesToUInt32(Read(s, 4));
        }

        public static ulong ReadUInt64(FileStream fs)
        {
            return BytesToUInt64(Read(fs, 8));
        }

        public static string ReadString(FileStream fs, int count)
        {
            return Encoding.ASCII.GetString(Read(fs, count));
        }

        public static uint BytesToUInt32(byte[] bs)
        {
            return (uint)BytesToUInt64(bs);
        }

        public static ulong BytesToUInt64(byte[] bs)
        {
            ulong v = 0;
            foreach (byte b in bs)
            {
                v = v << 8 | b;
            }
            return v;
        }

        /// <summary>
        /// Copies count bytes from the current position of ins to outs.
        /// </summary>
        public static void ReadAndWrite(FileStream ins, FileStream outs, int count)
        {
            byte[] bs = Read(ins, count);
            outs.Write(bs, 0, bs.Length);
        }

        public static void WriteBytes(FileStream fs, byte[] bs, bool flush)
        {
            fs.Write(bs, 0, bs.Length);
            if (flush)
            {
                fs.Flush();
            }
        }

        public static void WriteString(FileStream fs, string s, bool flush)
        {
            WriteBytes(fs, StringToBytes(s), flush);
        }

        public static void WriteUInt32(FileStream fs, uint v)
        {
            WriteBytes(fs, new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, false);
        }

        public static void WriteULong(FileStream fs, ulong v)
        {
            WriteUInt32(fs, (uint)(v >> 32));
            WriteUInt32(fs, (uint)v);
        }

        public static byte[] StringToBytes(string s)
        {
            return Encoding.UTF8.GetBytes(s);
        }

        /// <summary>
        /// "ffcc8263..." gives { 0xff, 0xcc, 0x82, 0x63, ... }.
        /// </summary>
        public static byte[] HexStringToBytes(string hex)
        {
            byte[] bs = new byte[hex.Length / 2];
            for (int i = 0; i < bs.Length; i++)
            {
                bs[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bs;
        }

        public static T[] Append<T>(T[] a, T[] b)
        {
            T[] r = new T[a.Length + b.Length];
            a.CopyTo(r, 0);
            b.CopyTo(r, a.Length);
            return r;
        }

        public static bool CheckStrInArray(string[] arr, string s)
        {
            return Array.IndexOf(arr, s) >= 0;
        }
    }

    /// <summary>
    /// The spatial audio box (SA3D). Its payload is kept as read and copied verbatim on save.
    /// </summary>
    public class Sa3d : Box
    {
        public static new Box GetInstanceFromLoad(FileStream fs, long position, long end)
        {
            Box box = Box.GetInstanceFromLoad(fs, position, end);
            if (box == null)
            {
                return null;
            }
            return new Sa3d { name = box.name, position = box.position, headerSize = box.headerSize, contentSize = box.contentSize };
        }
    }

    public class SpatMetaUtil
    {
        /// <summary>
        /// UUID of the Spherical Video V1 box (ffcc8263-f855-4a93-8814-587a02521fdd), whose payload
        /// is the spherical XML.
        /// </summary>
        public static string SPHERICAL_UUID_ID = "ffcc8263f8554a938814587a02521fdd";
    }
}
