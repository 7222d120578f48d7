/*
 * The error block: bytes 0 to 3 the number of failed cycles, bytes 4 and 5 the stored error bits.
 */
namespace testcynotix1
{
    public class ComBlockErrors : ComBlockBase
    {
        public ComBlockErrors()
        {
            Size = 6;
        }

        public int TotalFailedCycles { get { return ToInt(0, 4); } }
        public int StoredError { get { return ToInt(4, 2); } }
    }
}
