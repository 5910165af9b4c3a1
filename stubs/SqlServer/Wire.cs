// Little-endian readers and writers for the TDS messages of the SQL Server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace SqlServer
{
    internal class Writer
    {
        private readonly MemoryStream _buffer = new MemoryStream();

        public int Length => (int)_buffer.Length;

        public byte[] ToArray() => _buffer.ToArray();

        public Writer Byte(byte value)
        {
            _buffer.WriteByte(value);
            return this;
        }

        public Writer Bytes(byte[] value)
        {
            _buffer.Write(value, 0, value.Length);
            return this;
        }

        public Writer UShort(ushort value) => Bytes(BitConverter.GetBytes(value));

        public Writer UShortBE(ushort value) => Byte((byte)(value >> 8)).Byte((byte)value);

        public Writer Int(int value) => Bytes(BitConverter.GetBytes(value));

        public Writer Long(long value) => Bytes(BitConverter.GetBytes(value));

        /// <summary>
        /// A string with a one-byte length in characters, as UTF-16.
        /// </summary>
        public Writer BVarChar(string value) => Byte((byte)value.Length).Bytes(Encoding.Unicode.GetBytes(value));
    }

    internal class Reader
    {
        private readonly byte[] _data;

        public Reader(byte[] data)
        {
            _data = data;
        }

        public int Position { get; set; }

        public int Length => _data.Length;

        public byte Byte() => _data[Position++];

        public ushort UShort() => BitConverter.ToUInt16(Take(2), 0);

        public int Int() => BitConverter.ToInt32(Take(4), 0);

        public string Unicode(int characters) => Encoding.Unicode.GetString(Take(characters * 2));

        public byte[] Take(int count)
        {
            var bytes = new byte[count];
            Array.Copy(_data, Position, bytes, 0, count);
            Position += count;
            return bytes;
        }

        /// <summary>
        /// Reads a parameter's TYPE_INFO and its value: null, a number, bool, Guid, DateTime,
        /// decimal, string or byte array.
        /// </summary>
        public object Value()
        {
            var type = Byte();
            switch (type)
            {
                case 0x30: return (long)Byte();
                case 0x32: return Byte() != 0;
                case 0x34: return (long)BitConverter.ToInt16(Take(2), 0);
                case 0x38: return (long)Int();
                case 0x7F: return BitConverter.ToInt64(Take(8), 0);
                case 0x3E: return BitConverter.ToDouble(Take(8), 0);
                case 0x26: case 0x68: case 0x6D: case 0x24: case 0x6F:
                    Byte();
                    var length = Byte();
                    if (length == 0) return null;
                    var bytes = Take(length);
                    if (type == 0x68) return bytes[0] != 0;
                    if (type == 0x24) return new Guid(bytes);
                    if (type == 0x6D) return length == 4 ? BitConverter.ToSingle(bytes, 0) : BitConverter.ToDouble(bytes, 0);
                    if (type == 0x6F) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(bytes, 0)).AddMilliseconds(BitConverter.ToUInt32(bytes, 4) / 0.3);
                    return length == 1 ? bytes[0] : length == 2 ? BitConverter.ToInt16(bytes, 0) : length == 4 ? BitConverter.ToInt32(bytes, 0) : BitConverter.ToInt64(bytes, 0);
                case 0x6A: case 0x6C:
                    Byte();
                    Byte();
                    var scale = Byte();
                    var size = Byte();
                    if (size == 0) return null;
                    var positive = Byte() == 1;
                    var digits = Take(size - 1);
                    var magnitude = new System.Numerics.BigInteger(digits.Concat(new byte[] { 0 }).ToArray());
                    var number = (decimal)magnitude / (decimal)Math.Pow(10, scale);
                    return positive ? number : -number;
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    var max = UShort();
                    if (type != 0xA5 && type != 0xAD) Take(5);
                    var raw = max == 0xFFFF ? Plp() : Sized();
                    if (raw == null) return null;
                    if (type == 0xA5 || type == 0xAD) return raw;
                    // The five collation bytes skipped above are ignored, so CHAR and VARCHAR
                    // values are always decoded as code page 1252, where SQL Server decodes them
                    // by the collation they carry.
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(raw) : Encoding.GetEncoding(1252).GetString(raw);
                default:
                    // Any other type code is rejected with error 50000 instead of being read, so
                    // parameters of types such as money, date or xml cannot be sent.
                    throw new TSql.SqlError(50000, "Parameter type 0x" + type.ToString("X2") + " is not supported.");
            }
        }

        private byte[] Sized()
        {
            var length = UShort();
            return length == 0xFFFF ? null : Take(length);
        }

        private byte[] Plp()
        {
            var total = BitConverter.ToUInt64(Take(8), 0);
            if (total == ulong.MaxValue) return null;
            var value = new MemoryStream();
            for (var chunk = Int(); chunk > 0; chunk = Int())
            {
                value.Write(Take(chunk), 0, chunk);
            }

            return value.ToArray();
        }
    }
}
