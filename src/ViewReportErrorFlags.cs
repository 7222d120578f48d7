/*
 * One set of the thirteen error flags of a report, pending or stored.
 */
namespace testcynotix1
{
    public class ViewReportErrorFlags
    {
        public bool MinimumPressure;
        public bool RelieveDuringGrease;
        public bool LowLevel;
        public bool ReservoirEmpty;
        public bool RevolutionTimeOut;
        public bool PumpOpenLoad;
        public bool PumpOverCurrent;
        public bool PumpShortCircuit;
        public bool HammerValveOpenLoad;
        public bool HammerValveOverCurrent;
        public bool LampOpenLoad;
        public bool LampOverCurrent;
        public bool BadWiring;
    }
}
