/*
 * Wraps one Level 1 parameter block and exposes its fields as properties. Bytes 0 and 1 hold the
 * period high byte first, bytes 2 to 4 a delivery float, byte 5 a bit field, bytes 6 to 8 a
 * revolution-delivery float, and bytes 9 and 10 single-byte percentage and attempt counts. Every
 * getter clamps what it reads and every setter clamps before writing.
 */
using System;

namespace testcynotix1
{
    /// <summary>
    /// retrieving communication blocks of type Parameters Level 1
    /// </summary>
    public class ComBlockPara : ComBlockBase
    {
        public ComBlockPara()
        {
            // Block length in bytes.
            Size = 16 ;
        }

        public int Period  
        { 
            get 
            {
                int v;
                // Example: Data[0]=0x01 and Data[1]=0x2C give 256+44=300. A stored 0 reads back as
                // 1, and anything above 1092 reads as 1092.
                v = (Data[0] << 8)+ Data[1]; // period is build from 2x8 bit bytes
                if(v > 1092) v = 1092; // limit period
                if(v <   1)  v = 1;
                return(v);
            }
            set 
            {
                if(value > 1092) value = 1092; // limit period
                if(value <   1)  value = 1;
                // After clamping the value fits in 11 bits, so the two bytes carry it without
                // loss.
                Data[0]= (byte)(value >> 8);     // period is build from 2x8 bit bytes
                Data[1]= (byte)(value & 0xFF);
            } 
        }

        /// <summary>
        /// Truncates down to an even number of tenths, a 0.2 step, and never rounds up. Example:
        /// 1.5 gives 15 tenths, which is odd, so 14, and the result is 1.4; 2.0 gives 20 and stays
        /// 2.0. With RoundValue set, the input is first rounded to one decimal.
        /// </summary>
        private double RoundTo0Point2cc(double Value, bool RoundValue)
        {
            double d;

            d = Value;
            if (RoundValue) d = Math.Round(d, 1); // round first value to 1 decimal to avoid rounding errors
            d = d * 10.0;                         // multiply by 10 to obtain the value in tenths
            d = Math.Floor(d);                    // remove remaining decimals without rounding
            if ((d % 2) != 0) d--;                // if last decimal is odd, subtract 1
            d = d / 10.0;                         // divide by 10 to obtain the value with 1 decimal
            return (d);
        }

        public float Delivery 
        { 
            get 
            {
                float v;
                byte[] t = new byte[4];
                System.Buffer.BlockCopy(Data, 2, t, 0, 3);  // floats are build from 3 bytes in 20 bit exponent format
                v = DataToFloat(t);
                if (v > 4.0) v = 4.0F; // limit
                if (v < 0.2) v = 0.2F;
                // Clamping comes before snapping, and 0.2 and 4.0 are both even tenths, so the
                // result stays within 0.2 to 4.0.
                v = (float)RoundTo0Point2cc(v, true); // limit on 0.2cc resolution
                return(v);
            }
            set 
            {
                byte[] t = new byte[4];
                if (value > 4.0) value = 4.0F; // limit
                if (value < 0.2) value = 0.2F;
                // The setter snaps the same way before encoding; for example, 1.5 is stored as
                // 1.4.
                value = (float)RoundTo0Point2cc(value, true); // limit on 0.2cc resolution
                FloatToData(value, ref t);                    // floats are build from 3 bytes in 20 bit exponent format
                System.Buffer.BlockCopy(t, 0, Data, 2, 3);
            } 
        }

        public bool EnableHammerOutput 
        { 
            // Two flags share byte 5. The setters OR in or AND out only their own bit, so the
            // other flag and the remaining six bits are kept.
            get { return ((Data[5] & 0x01) > 0); }                 // EnableHammerOutput is 1 bit in bit field
            set { if (value) 
                    Data[5] = (byte)(Data[5] | (byte)0x01);
                  else 
                    Data[5] = (byte)(Data[5] & (byte)0xFE); 
                }            
        }

        public bool FunctionPedalInputInverted 
        { 
            get { return ((Data[5] & 0x02) > 0); }                 // FunctionPedalInputInverted is 1 bit in bit field
            set { if (value) 
                    Data[5] = (byte)(Data[5] | (byte)0x02);
                  else 
                    Data[5] = (byte)(Data[5] & (byte)0xFD); 
                }            
        }

        public float RevolutionDelivery    
        { 
            get 
            {
                float v;
                byte[] t = new byte[4];
                System.Buffer.BlockCopy(Data, 6, t, 0, 3);  // floats are build from 3 bytes in 20 bit exponent format
                v = DataToFloat(t);
                // Unlike Delivery, this value is only clamped to 0.1 to 1.0 and is not snapped to
                // a step.
                if (v > 1.0) v = 1.0F;                      // limit
                if (v < 0.1) v = 0.1F;
                return(v);
            }
            set 
            {
                byte[] t = new byte[4];
                if (value > 1.0) value = 1.0F;              // limit
                if (value < 0.1) value = 0.1F;
                FloatToData(value, ref t);                  // floats are build from 3 bytes in 20 bit exponent format
                System.Buffer.BlockCopy(t, 0, Data, 6, 3);
            } 
        }

        public int MREpercentage       
        { 
            get 
            {
                int v;
                v = Data[9]; // maximum run ratio percentage is an 8 bit byte
                // A raw byte of 5 reads as 10, and 200 reads as 100.
                if(v > 100) v = 100; // limit 10 - 100 percent
                if(v <   10) v = 10;
                return(v);
            }
            set 
            {
                if(value > 100) value = 100; // limit 10 - 100 percent
                if(value <   10) value = 10;
                // Clamping to 10 to 100 keeps the byte cast from wrapping.
                Data[9]= (byte)value;        // store parameter as 8 bit unsigned value
            } 
        }
        
        public int NumberOfAttempts    
        { 
            get 
            { 
                int v;
                v = Data[10]; 
                if(v > 20) v = 20; // limit 1 - 20 attempts
                if(v <   1) v = 1;
                return(v);
            }
            set 
            { 
                if(value > 20) value = 20; // limit 1 - 20 attempts
                if(value <   1) value = 1;
                // Clamping keeps the byte cast from wrapping; for example, 300 is written as 20
                // rather than 44.
                Data[10]= (byte)value; 
            } 
        }
    }
}
