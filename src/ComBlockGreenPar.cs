/*
 * The green parameter block: the maximum over-current times of pump, hammer valve and lamp in ms
 * (bytes 0 and 1, 2 and 3, 4 and 5) and the power down data block in use (byte 6). As in
 * ComBlockPara, getters and setters clamp: times to 10 - 1000 ms, the block to 0 - 7.
 */
namespace testcynotix1
{
    public class ComBlockGreenPar : ComBlockBase
    {
        public ComBlockGreenPar()
        {
            Size = 7;
        }

        private int Limit(int v, int min, int max)
        {
            if (v > max) v = max;
            if (v < min) v = min;
            return v;
        }

        public int MaxPumpOcTime
        {
            get { return Limit(ToInt(0, 2), 10, 1000); }
            set { FromInt(Limit(value, 10, 1000), 0, 2); }
        }

        public int MaxHammerOcTime
        {
            get { return Limit(ToInt(2, 2), 10, 1000); }
            set { FromInt(Limit(value, 10, 1000), 2, 2); }
        }

        public int MaxLampOcTime
        {
            get { return Limit(ToInt(4, 2), 10, 1000); }
            set { FromInt(Limit(value, 10, 1000), 4, 2); }
        }

        public int UsedPowerDownDataBlock
        {
            get { return Limit(Data[6], 0, 7); }
            set { Data[6] = (byte)Limit(value, 0, 7); }
        }
    }
}
