/*
 * Base of every communication block: the raw bytes of one block as the timer sends and takes
 * them. Size sets the block length and gives Data that many bytes. Several-byte values are stored
 * high byte first. Floats travel in 3 bytes in 20 bit exponent format: the high nibble of the
 * first byte is a decimal exponent e, the remaining 20 bits an unsigned mantissa m, and the value
 * is m / 10^e, so tenths such as 0.2 or 0.1 travel without loss.
 */
using System;
using System.Text;

namespace testcynotix1
{
    public class ComBlockBase
    {
        public byte[] Data = new byte[0];
        private int size;

        /// <summary>
        /// Block length in bytes; setting it gives the block a new, zeroed Data array.
        /// </summary>
        public int Size
        {
            get { return size; }
            set
            {
                size = value;
                Data = new byte[value];
            }
        }

        /// <summary>
        /// Takes count bytes received from the timer (at most Size).
        /// </summary>
        public void SetData(byte[] source, int count)
        {
            Buffer.BlockCopy(source, 0, Data, 0, Math.Min(count, Size));
        }

        /// <summary>
        /// Copies the block into target for sending and gives its length in size.
        /// </summary>
        public void GetData(ref byte[] target, ref int size)
        {
            Buffer.BlockCopy(Data, 0, target, 0, Size);
            size = Size;
        }

        protected float DataToFloat(byte[] source)
        {
            int exponent = source[0] >> 4;
            int mantissa = ((source[0] & 0x0F) << 16) + (source[1] << 8) + source[2];
            return (float)(mantissa / Math.Pow(10, exponent));
        }

        /// <summary>
        /// Takes the smallest exponent that carries the value to float precision, with a mantissa
        /// of at most 20 bits.
        /// </summary>
        protected void FloatToData(float value, ref byte[] target)
        {
            int exponent = 0;
            double mantissa = Math.Round(value);
            while (exponent < 15 && Math.Abs(mantissa / Math.Pow(10, exponent) - value) > Math.Abs(value) * 1e-7
                   && Math.Round(value * Math.Pow(10, exponent + 1)) <= 0xFFFFF)
            {
                exponent++;
                mantissa = Math.Round(value * Math.Pow(10, exponent));
            }
            int m = (int)Math.Min(Math.Max(mantissa, 0), 0xFFFFF);
            target[0] = (byte)((exponent << 4) | (m >> 16));
            target[1] = (byte)((m >> 8) & 0xFF);
            target[2] = (byte)(m & 0xFF);
        }

        /// <summary>
        /// Reads count bytes from offset as one unsigned number, high byte first.
        /// </summary>
        protected int ToInt(int offset, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++)
                v = (v << 8) + Data[offset + i];
            return v;
        }

        /// <summary>
        /// Writes value into count bytes from offset, high byte first.
        /// </summary>
        protected void FromInt(int value, int offset, int count)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                Data[offset + i] = (byte)(value & 0xFF);
                value >>= 8;
            }
        }

        /// <summary>
        /// Reads count ASCII characters from offset, up to the first zero byte.
        /// </summary>
        protected string ToText(int offset, int count)
        {
            return Encoding.ASCII.GetString(Data, offset, count).Split('\0')[0].Trim();
        }

        /// <summary>
        /// Reads a date stored as day, month and years since 2000, as dd-MM-yyyy.
        /// </summary>
        protected string ToDate(int offset)
        {
            return String.Format("{0:00}-{1:00}-{2:0000}", Data[offset], Data[offset + 1], 2000 + Data[offset + 2]);
        }
    }
}
