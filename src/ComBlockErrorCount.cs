/*
 * The error counter block: eight counters of two bytes each, in the order of the properties below.
 */
namespace testcynotix1
{
    public class ComBlockErrorCount : ComBlockBase
    {
        public ComBlockErrorCount()
        {
            Size = 16;
        }

        public int EmptyReservoirCounter { get { return ToInt(0, 2); } }
        public int SkippedCycleCounter { get { return ToInt(2, 2); } }
        public int RTOErrorCounter { get { return ToInt(4, 2); } }
        public int NGPErrorCounter { get { return ToInt(6, 2); } }
        public int RDGErrorCounter { get { return ToInt(8, 2); } }
        public int POCErrorCounter { get { return ToInt(10, 2); } }
        public int POLErrorCounter { get { return ToInt(12, 2); } }
        public int BWEErrorCounter { get { return ToInt(14, 2); } }
    }
}
