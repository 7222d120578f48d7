/*
 * The product information block: bytes 0 to 9 the part number of the control board as ASCII text,
 * bytes 10 to 13 its serial number and bytes 14 and 15 the firmware version, major then minor.
 */
using System;

namespace testcynotix1
{
    public class ComBlockProductInfo : ComBlockBase
    {
        public ComBlockProductInfo()
        {
            Size = 16;
        }

        public string PartNumber { get { return ToText(0, 10); } }
        public string SerialNumber { get { return ToInt(10, 4).ToString(); } }
        public string Version { get { return String.Format("{0}.{1:00}", Data[14], Data[15]); } }
    }
}
