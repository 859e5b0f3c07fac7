/*
 * Converts 64-bit integers to and from packed BCD. Each byte holds two decimal digits, one per
 * nibble, and the most significant digits come first under big-endian byte order. ToBcd packs the
 * decimal digits; FromBcd requires every nibble to be 0–9 and reads the hex form back as a decimal
 * number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite
{
    public static class BcdConverter
    {
        static readonly ByteConverter ms_byteConverter = ByteConverter.BigEndian;
        static readonly Encoding ms_encoding = Encoding.UTF8;

        static bool _IsValidBcd(byte b)
        {
            // A byte is rejected if either nibble is above 9, e.g. 0x1A.
            if (((b >> 4) & 0x0F) > 0x9) return false;
            if ((b & 0x0F) > 0x9) return false;
            return true;
        }

        public static UInt64 ToBcd(UInt64 value)
        {
            var converted = Convert.ToUInt64(value);
            // Pads to at least 16 digits so they pair into 8 bytes: 1234 becomes
            // "0000000000001234", ending in bytes 0x12 and 0x34, which gives 0x1234.
            string value1 = converted.ToString("0000000000000000");
            byte[] bytes = ms_encoding.GetBytes(value1);
            List<byte> resultList = new List<byte>();
            int counter = 1;
            byte hi = 0;
            foreach (byte b in bytes)
            {
                // Turns an ASCII digit byte into its value 0–9.
                byte current = (byte)(b - ((byte)'0'));

                // Odd positions hold the high nibble, and the following even position completes
                // the byte.
                if (counter % 2 != 0)
                {
                    hi = (byte)(current << 4);
                }
                else
                {
                    current = (byte)(hi + current);
                    resultList.Add(current);
                    hi = 0;
                }
                counter++;
            }
            return ms_byteConverter.ToUInt64(resultList);
        }

        public static UInt64 FromBcd(UInt64 bcdValue)
        {
            Check.That<PreCondition>().WithId("710102000014").IsTrue(IsValidBcd(bcdValue));
            // Written as hex, valid BCD bytes show exactly the decimal digits, so 0x1234 parses
            // back to 1234.
            return UInt64.Parse(ms_byteConverter.FromUInt64(bcdValue).ToHexString(false));
        }

        public static bool IsValidBcd(UInt64 bcdValue)
        {
            var bytes = ms_byteConverter.FromUInt64(bcdValue);
            foreach (var b in bytes)
            {
                if (!_IsValidBcd(b)) return false;
            }
            return true;
        }

        public static bool IsValidBcd(IEnumerable<byte> bytes)
        {
            foreach (var b in bytes)
            {
                if (!_IsValidBcd(b)) return false;
            }
            return true;
        }
    }
}
