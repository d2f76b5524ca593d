/*
 * Reads signed and unsigned 16- and 32-bit integers, 32-bit floats and 64-bit doubles from a byte
 * array at a given offset, in a chosen byte order. Each method compares the requested order with
 * the machine's BitConverter.IsLittleEndian. When they match, it decodes the bytes in place. When
 * they differ, it copies the value's bytes in reverse into a small temporary array and decodes
 * that from index 0. The methods are stateless and share no data.
 */
using System;

namespace ExifLib
{
    public static class ExifIO
    {

        /// <summary>
        /// Needs two bytes at offset and offset+1. For bytes 0x12 0x34 read as big-endian on a
        /// little-endian machine, the swap gives 0x34 0x12 in memory, which decodes to 0x1234 =
        /// 4660.
        /// </summary>
        public static short ReadShort(Byte[] Data, Int32 offset, Boolean littleEndian)
        {
            if (((littleEndian == true) && (BitConverter.IsLittleEndian == true)) ||
                ((littleEndian == false) && (BitConverter.IsLittleEndian == false)))
            {
                return BitConverter.ToInt16(Data, offset);
            }
            else
            {
                Byte[] Bytes = new Byte[] { Data[offset + 1], Data[offset] };
                return BitConverter.ToInt16(Bytes, 0);
            }
        }

        /// <summary>
        /// Same byte handling as ReadShort, but the two bytes decode without a sign, so 0xFF 0xFF
        /// gives 65535 instead of -1.
        /// </summary>
        public static UInt16 ReadUShort(Byte[] Data, Int32 offset, Boolean littleEndian)
        {
            if (((littleEndian == true) && (BitConverter.IsLittleEndian == true)) ||
                ((littleEndian == false) && (BitConverter.IsLittleEndian == false)))
            {
                return BitConverter.ToUInt16(Data, offset);
            }
            else
            {
                Byte[] Bytes = new Byte[] { Data[offset + 1], Data[offset] };
                return BitConverter.ToUInt16(Bytes, 0);
            }
        }

        public static Int32 ReadInt(Byte[] Data, Int32 offset, Boolean littleEndian)
        {
            if (((littleEndian == true) && (BitConverter.IsLittleEndian == true)) ||
                ((littleEndian == false) && (BitConverter.IsLittleEndian == false)))
            {
                return BitConverter.ToInt32(Data, offset);
            }
            else
            {
                // Reversing all four bytes turns the stored order into the machine's order;
                // big-endian 00 00 01 00 becomes 00 01 00 00 here and decodes to 256.
                Byte[] Bytes = new Byte[] { Data[offset + 3], Data[offset + 2], Data[offset + 1], Data[offset] };
                return BitConverter.ToInt32(Bytes, 0);
            }
        }

        public static UInt32 ReadUInt(Byte[] Data, Int32 offset, Boolean littleEndian)
        {
            if (((littleEndian == true) && (BitConverter.IsLittleEndian == true)) ||
                ((littleEndian == false) && (BitConverter.IsLittleEndian == false)))
            {
                return BitConverter.ToUInt32(Data, offset);
            }
            else
            {
                Byte[] Bytes = new Byte[] { Data[offset + 3], Data[offset + 2], Data[offset + 1], Data[offset] };
                return BitConverter.ToUInt32(Bytes, 0);
            }
        }

        public static Single ReadSingle(Byte[] Data, Int32 offset, Boolean littleEndian)
        {
            if (((littleEndian == true) && (BitConverter.IsLittleEndian == true)) ||
                ((littleEndian == false) && (BitConverter.IsLittleEndian == false)))
            {
                return BitConverter.ToSingle(Data, offset);
            }
            else
            {
                Byte[] Bytes = new Byte[] { Data[offset + 3], Data[offset + 2], Data[offset + 1], Data[offset] };
                return BitConverter.ToSingle(Bytes, 0);
            }
        }

        public static Double ReadDouble(Byte[] Data, Int32 offset, Boolean littleEndian)
        {
            if (((littleEndian == true) && (BitConverter.IsLittleEndian == true)) ||
                ((littleEndian == false) && (BitConverter.IsLittleEndian == false)))
            {
                return BitConverter.ToDouble(Data, offset);
            }
            else
            {
                // All eight bytes are reversed, so offset through offset+7 must lie inside Data on
                // either path.
                Byte[] Bytes = new Byte[] { Data[offset + 7], Data[offset + 6], Data[offset + 5], Data[offset + 4],
                                             Data[offset + 3], Data[offset + 2], Data[offset + 1], Data[offset] };
                return BitConverter.ToDouble(Bytes, 0);
            }
        }
    }
}
