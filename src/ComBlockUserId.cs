/*
 * The user identification block (block 100): byte 0 the device type, bytes 1 to 12 the id of the
 * last user and bytes 13 to 15 the date of that access, bytes 16 to 27 the id of the user who last
 * loaded parameters and bytes 28 to 30 the date of that load. Ids are ASCII text, dates day, month
 * and years since 2000.
 */
namespace testcynotix1
{
    public class ComBlockUserId : ComBlockBase
    {
        public ComBlockUserId()
        {
            Size = 31;
        }

        public int DeviceType { get { return Data[0]; } }
        public string LastUserId { get { return ToText(1, 12); } }
        public string LastUserDate { get { return ToDate(13); } }
        public string LastParameterLoad { get { return ToText(16, 12); } }
        public string LastParameterLoadDate { get { return ToDate(28); } }
    }
}
