/*
 * The operation data of a report at one moment, at the start or at the end of a session: the
 * parameters, the remaining times, the counters and the pending and stored error flags.
 */
namespace testcynotix1
{
    public class ViewReportOpsData
    {
        public string StartStopDate = "";
        public int Period;
        public float Delivery;
        public bool EnableHammerOutput;
        public bool FunctionPedalInputInverted;
        public float RevolutionDelivery;
        public int MREpercentage;
        public int NumberOfAttempts;
        public int MaxPumpOcTime;
        public int MaxHammerOcTime;
        public int MaxLampOcTime;
        public int UsedPowerDownDataBlock;
        public int RemainingCycleTime;
        public int RemainingRevolutions;
        public int RemainingCyclesEmpty;
        public int TotalCompletedCycles;
        public int SkippedCyclesEmpty;
        public int SkippedCyclesFault;
        public int PendingPumpOffPeriod;
        public int TotalPumpOffPeriod;
        public int LongestPumpOffPeriod;
        public int TotalEepromWrites;
        public int RTODelayCounter;
        public int MPSDelayCounter;
        public int RDGRDelayCounter;
        public int POCDelayCounter;
        public int POLDelayCounter;
        public int BADWDelayCounter;
        public int TotalErrors;
        public ViewReportErrorFlags Pending = new ViewReportErrorFlags();
        public ViewReportErrorFlags Stored = new ViewReportErrorFlags();
    }
}
