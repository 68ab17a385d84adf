using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace PRC_Creator
{
    /// <summary>
    /// The bit-level stream of a PRC section (ISO 14739-1): bits fill each byte from its highest bit
    /// down, and booleans, unsigned integers, integers, doubles and strings have PRC's own encodings.
    /// </summary>
    internal class PrcBitStream
    {
        /// <summary>
        /// PRC's prefix code for the exponent of a double, from the format's table of frequent
        /// doubles and exponents: runs of exponents whose codes count up by one, each run given as
        /// its first exponent, the code length in bits and the code of that first exponent.
        /// </summary>
        internal static readonly uint[] ExponentRuns =
        {
            0, 22, 0xd1d32, 2, 22, 0xf78d8, 42, 22, 0x3a8300, 852, 18, 0xf787, 853, 18, 0xd1d4,
            854, 19, 0x77f9f, 855, 18, 0x3b8fb, 856, 19, 0x1ef1a, 857, 21, 0x1d4315, 858, 16, 0x3de2,
            859, 22, 0x3a862c, 872, 21, 0x1d431d, 873, 22, 0x3a8639, 874, 22, 0x3a863c, 875, 16, 0x3de0,
            876, 18, 0x3a95e, 877, 21, 0x1d431f, 878, 22, 0x3a863d, 879, 22, 0x3a8640, 880, 20, 0x34749,
            881, 20, 0x3474d, 882, 22, 0x3a8641, 911, 21, 0x1d432f, 912, 22, 0x3a8660, 915, 21, 0x1d4332,
            916, 18, 0xd1d5, 917, 18, 0x3bfda, 918, 15, 0x7528, 920, 18, 0x3a95f, 921, 17, 0x1d434,
            922, 19, 0x750cd, 923, 18, 0x3a867, 924, 19, 0x771fd, 925, 15, 0x7764, 926, 20, 0xee3f9,
            927, 18, 0x3bfdb, 928, 16, 0xeff7, 929, 18, 0xd1d6, 930, 22, 0x3a8663, 931, 22, 0x3a8666,
            932, 18, 0x3b8fa, 933, 17, 0x1d435, 934, 17, 0x1dfe4, 935, 19, 0x750d8, 936, 18, 0x3a95b,
            937, 19, 0x77f9e, 938, 19, 0x750d9, 939, 18, 0xd1d7, 940, 18, 0x3b8ff, 941, 17, 0x1dc7c,
            942, 19, 0x750da, 943, 17, 0x7bc2, 944, 18, 0x3bfca, 945, 19, 0x1a3a5, 946, 17, 0x1d4ac,
            947, 18, 0x3a86e, 948, 17, 0x1d438, 949, 18, 0x3bfcb, 950, 19, 0x1a3a7, 951, 17, 0x1d4ae,
            952, 18, 0x3bfce, 953, 18, 0xf78c, 954, 17, 0x1dfec, 955, 17, 0x1d439, 956, 17, 0x68e8,
            957, 18, 0xf786, 958, 15, 0x771e, 959, 17, 0x1dfe6, 960, 15, 0x77f8, 961, 14, 0x3bb3,
            962, 14, 0x3b8e, 963, 14, 0x3a82, 964, 14, 0x3b96, 965, 13, 0x68f, 966, 12, 0x3d4,
            967, 13, 0x1dca, 968, 12, 0x346, 969, 12, 0xee7, 970, 12, 0xeea, 971, 11, 0x1ed,
            972, 12, 0x3df, 973, 11, 0x1a2, 974, 11, 0x56f, 975, 11, 0xb9, 976, 13, 0x7b2,
            977, 13, 0x1dd8, 978, 13, 0x15ba, 979, 12, 0xee6, 980, 13, 0x15b8, 981, 14, 0xf79,
            982, 14, 0x3a81, 983, 14, 0xd1c, 984, 15, 0x7765, 985, 14, 0xf54, 986, 13, 0x15b9,
            987, 13, 0x7ab, 988, 15, 0x7500, 989, 15, 0x1eaa, 990, 15, 0x7501, 991, 15, 0x1eab,
            992, 14, 0x3b97, 993, 15, 0x752a, 994, 15, 0x77fa, 995, 14, 0x3a93, 996, 13, 0x1dc6,
            997, 13, 0x7bd, 998, 13, 0x1dff, 999, 12, 0xefe, 1000, 12, 0xeed, 1001, 11, 0xb8,
            1002, 12, 0x3d8, 1003, 11, 0x1eb, 1004, 13, 0x1d4b, 1005, 13, 0x7b3, 1006, 10, 0x5d,
            1007, 12, 0xeeb, 1008, 11, 0x1ee, 1009, 10, 0x5f, 1010, 10, 0x2b6, 1011, 9, 0x1de,
            1012, 8, 0xe8, 1013, 8, 0xae, 1014, 7, 0x1b, 1015, 7, 0x76, 1016, 7, 0xa,
            1017, 6, 0x8, 1018, 6, 0xe, 1019, 6, 0x4, 1020, 6, 0xc, 1021, 5, 0x3,
            1022, 4, 0x8, 1023, 5, 0x13, 1024, 5, 0x1b, 1025, 5, 0x17, 1026, 5, 0x12,
            1027, 5, 0x19, 1029, 5, 0x18, 1030, 5, 0x1c, 1031, 5, 0x14, 1032, 5, 0x5,
            1033, 8, 0x16, 1034, 12, 0xee2, 1035, 12, 0xee4, 1036, 8, 0xac, 1037, 13, 0x15bb,
            1038, 22, 0x3a8667, 1039, 22, 0x3a86d8, 1042, 17, 0x1dc7e, 1043, 22, 0x3a86db, 1048, 22, 0x3a86f0,
            1064, 22, 0x3a8740, 1089, 15, 0x1a3b, 1090, 22, 0x3a8759, 1257, 22, 0x3a9000, 2025, 22, 0x3a95a0,
            2041, 22, 0x3b8fe0, 2045, 21, 0x68e90, 2047, 21, 0x68e98,
        };

        /// <summary>The code of each exponent, its length in bits in the top byte.</summary>
        static readonly uint[] exponentCodes = new uint[2048];

        readonly MemoryStream bytes = new MemoryStream();
        int current;
        int bitCount;

        static PrcBitStream()
        {
            for (int run = 0; run < ExponentRuns.Length; run += 3)
            {
                uint end = run + 3 < ExponentRuns.Length ? ExponentRuns[run + 3] : 2048;
                for (uint exponent = ExponentRuns[run]; exponent < end; exponent++)
                {
                    exponentCodes[exponent] = (ExponentRuns[run + 1] << 24) | (ExponentRuns[run + 2] + exponent - ExponentRuns[run]);
                }
            }
        }

        public void WriteBit(bool bit)
        {
            current = (current << 1) | (bit ? 1 : 0);
            if (++bitCount == 8)
            {
                bytes.WriteByte((byte)current);
                current = 0;
                bitCount = 0;
            }
        }

        public void WriteBits(uint value, int count)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                WriteBit(((value >> i) & 1) != 0);
            }
        }

        /// <summary>A character: eight bits.</summary>
        public void WriteByte(byte value)
        {
            WriteBits(value, 8);
        }

        /// <summary>Bit 1 and the next byte, lowest byte first, while bytes remain; then bit 0.</summary>
        public void WriteUnsigned(uint value)
        {
            while (value != 0)
            {
                WriteBit(true);
                WriteByte((byte)value);
                value >>= 8;
            }
            WriteBit(false);
        }

        /// <summary>As unsigned, until the rest is 0 after a byte without its sign bit, or -1 after one with it.</summary>
        public void WriteInteger(int value)
        {
            int last = 0;
            while (!(value == 0 && (last & 0x80) == 0) && !(value == -1 && (last & 0x80) != 0))
            {
                WriteBit(true);
                last = value & 0xFF;
                WriteByte((byte)last);
                value >>= 8;
            }
            WriteBit(false);
        }

        /// <summary>Bit 0 for an empty string; else bit 1, the UTF-8 length and the bytes.</summary>
        public void WriteString(string text)
        {
            WriteBit(!string.IsNullOrEmpty(text));
            if (!string.IsNullOrEmpty(text))
            {
                byte[] utf8 = Encoding.UTF8.GetBytes(text);
                WriteUnsigned((uint)utf8.Length);
                foreach (byte b in utf8)
                {
                    WriteByte(b);
                }
            }
        }

        /// <summary>
        /// Zero is the code 01. Any other double is the code of its exponent, the sign bit, then bit
        /// 0 when the mantissa is 0, else bit 1, the top four bits of the mantissa and its six lower
        /// bytes, highest first, each as bit 1 and the byte.
        /// </summary>
        public void WriteDouble(double value)
        {
            if (value == 0)
            {
                WriteBits(1, 2);
                return;
            }
            long bits = BitConverter.DoubleToInt64Bits(value);
            int exponent = (int)((bits >> 52) & 0x7FF);
            WriteBits(exponentCodes[exponent] & 0xFFFFFF, (int)(exponentCodes[exponent] >> 24));
            WriteBit(bits < 0);
            long mantissa = bits & 0xFFFFFFFFFFFFFL;
            WriteBit(mantissa != 0);
            if (mantissa != 0)
            {
                WriteBits((uint)(mantissa >> 48), 4);
                for (int shift = 40; shift >= 0; shift -= 8)
                {
                    WriteBit(true);
                    WriteByte((byte)(mantissa >> shift));
                }
            }
        }

        /// <summary>The bytes so far, the last one filled up with 0 bits.</summary>
        public byte[] ToArray()
        {
            byte[] data = bytes.ToArray();
            if (bitCount > 0)
            {
                Array.Resize(ref data, data.Length + 1);
                data[data.Length - 1] = (byte)(current << (8 - bitCount));
            }
            return data;
        }

        /// <summary>
        /// The section compressed as zlib data: the 2-byte header, the raw deflate data that
        /// DeflateStream gives and the Adler-32 checksum of the bytes, highest byte first.
        /// </summary>
        public byte[] ToZlib()
        {
            byte[] data = ToArray();
            MemoryStream zlib = new MemoryStream();
            zlib.WriteByte(0x78);
            zlib.WriteByte(0x9C);
            using (DeflateStream deflate = new DeflateStream(zlib, CompressionMode.Compress, true))
            {
                deflate.Write(data, 0, data.Length);
            }
            uint a = 1, b = 0;
            foreach (byte d in data)
            {
                a = (a + d) % 65521;
                b = (b + a) % 65521;
            }
            uint adler = (b << 16) | a;
            for (int shift = 24; shift >= 0; shift -= 8)
            {
                zlib.WriteByte((byte)(adler >> shift));
            }
            return zlib.ToArray();
        }
    }
}
