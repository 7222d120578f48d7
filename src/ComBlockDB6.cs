/*
 * Data block 6, the system counters: bytes 0 to 3 the completed grease cycles, bytes 4 to 7 the
 * power downs, then the hammer time while the pump was disabled: current (bytes 8 and 9, minutes),
 * total (bytes 10 to 13, hours) and longest (bytes 14 and 15, minutes).
 */
namespace testcynotix1
{
    public class ComBlockDB6 : ComBlockBase
    {
        public ComBlockDB6()
        {
            Size = 16;
        }

        public int GreaseCyclesA { get { return ToInt(0, 4); } }
        public int PowerDowns { get { return ToInt(4, 4); } }
        public int CurrentHammerTimeWhilePumpDisabled { get { return ToInt(8, 2); } }
        public int TotalHammerTimeWhilePumpDisabled { get { return ToInt(10, 4); } }
        public int LongestHammerTimeWhilePumpDisabled { get { return ToInt(14, 2); } }
    }
}
