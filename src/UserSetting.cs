/*
 * Holds the user's settings as a process-wide singleton, kept in a plain XML file in the folder of
 * the authorisation file: the folder of the last parameter file and the service data that heads
 * each session report. The start loads it and stores it when the program ends; the service data
 * is set by editing the file.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace testcynotix1
{
    public class UserSetting
    {
        private const string FileName = "UserSetting.xml";

        /* attributes */
        public string ParametersPath = "";            // folder of the last loaded or saved parameter file
        public string Country = "";
        public string Mechanic = "";
        public string ServiceDate = "";
        public string MachineType = "";
        public string ClientName = "";
        public string MachineHours = "";
        public string Mileage = "";
        public string MachineNumber = "";

        private static volatile UserSetting instance = null;
        private static object syncRoot = new Object();

        private string FileNameAndPath;

        private UserSetting()
        {
            FileNameAndPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Zalrelio\PcGina\Cynotix");
            try
            {
                if (!Directory.Exists(FileNameAndPath))
                    Directory.CreateDirectory(FileNameAndPath);
                FileNameAndPath = Path.Combine(FileNameAndPath, FileName);
            }
            catch
            {
                FileNameAndPath = "";
            }
        }

        public static UserSetting Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new UserSetting();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Keeps the current values when the file is missing or cannot be read.
        /// </summary>
        public void LoadSetting()
        {
            try
            {
                UserSetting MySetting;
                using (FileStream MyFile = File.OpenRead(FileNameAndPath))
                    MySetting = (UserSetting)new XmlSerializer(typeof(UserSetting)).Deserialize(MyFile);
                ParametersPath = MySetting.ParametersPath;
                Country = MySetting.Country;
                Mechanic = MySetting.Mechanic;
                ServiceDate = MySetting.ServiceDate;
                MachineType = MySetting.MachineType;
                ClientName = MySetting.ClientName;
                MachineHours = MySetting.MachineHours;
                Mileage = MySetting.Mileage;
                MachineNumber = MySetting.MachineNumber;
            }
            catch (Exception)
            {
                // ignore
            }
        }

        public void StoreSetting()
        {
            try
            {
                using (FileStream MyFile = File.Open(FileNameAndPath, FileMode.Create))
                    new XmlSerializer(typeof(UserSetting)).Serialize(MyFile, this);
            }
            catch (Exception)
            {
                // ignore
            }
        }
    }
}
