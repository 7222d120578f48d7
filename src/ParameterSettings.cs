/*
 * One parameter file (.par): the eleven values of the parameter and green parameter blocks, written
 * and read as XML. LoadSetting and StoreSetting return false when the file can't be read, parsed or
 * written, and a failed load leaves the values as they were.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace testcynotix1
{
    public class ParameterSettings
    {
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

        public bool LoadSetting(string path)
        {
            ParameterSettings PS;
            try
            {
                using (FileStream MyFile = File.OpenRead(path))
                    PS = (ParameterSettings)new XmlSerializer(typeof(ParameterSettings)).Deserialize(MyFile);
            }
            catch (Exception)
            {
                return false;
            }
            Period = PS.Period;
            Delivery = PS.Delivery;
            EnableHammerOutput = PS.EnableHammerOutput;
            FunctionPedalInputInverted = PS.FunctionPedalInputInverted;
            RevolutionDelivery = PS.RevolutionDelivery;
            MREpercentage = PS.MREpercentage;
            NumberOfAttempts = PS.NumberOfAttempts;
            MaxPumpOcTime = PS.MaxPumpOcTime;
            MaxHammerOcTime = PS.MaxHammerOcTime;
            MaxLampOcTime = PS.MaxLampOcTime;
            UsedPowerDownDataBlock = PS.UsedPowerDownDataBlock;
            return true;
        }

        public bool StoreSetting(string path)
        {
            try
            {
                using (FileStream MyFile = File.Open(path, FileMode.Create))
                    new XmlSerializer(typeof(ParameterSettings)).Serialize(MyFile, this);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
