/*
 * The dynamic process data block: bytes 0 to 3 the remaining period in seconds, bytes 4 and 5 the
 * remaining revolutions, bytes 6 and 7 the remaining cycles with an empty reservoir and bytes 8
 * and 9 the pending error bits.
 */
namespace testcynotix1
{
    public class ComBlockPDDynamic : ComBlockBase
    {
        public ComBlockPDDynamic()
        {
            Size = 10;
        }

        public int RemainingPeriod { get { return ToInt(0, 4); } }
        public int RemainingRevolutionCount { get { return ToInt(4, 2); } }
        public int RemainingCyclesEmpty { get { return ToInt(6, 2); } }
        public int PendingErrors { get { return ToInt(8, 2); } }
    }
}
