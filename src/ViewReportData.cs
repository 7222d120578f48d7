/*
 * One session report: a header, the operation data at the start and, once the session has ended,
 * at the end. It is stored as an XML file in the reports folder under My Documents and signed with
 * the key XmlKey. A new object points at the report that CreateReportFileName made last, so the
 * main window and the viewer find the report of this session.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace testcynotix1
{
    public class ViewReportData
    {
        public ViewReportHeaderData Header = new ViewReportHeaderData();
        public ViewReportOpsData StartData = new ViewReportOpsData();
        /// <summary>
        /// Null until a load gives it a value; a report stored without end data has none.
        /// </summary>
        public ViewReportOpsData EndData;

        [XmlIgnore]
        public string XmlKey = "XML_DSIG_RSA_KEY_REPORT_V100";
        [XmlIgnore]
        public string TotalPath;
        [XmlIgnore]
        public string TotalPathAndName;

        private static string LastReportFileName = "";

        public ViewReportData()
        {
            TotalPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Reports");
            TotalPathAndName = LastReportFileName;
        }

        /// <summary>
        /// Names a new report file after the current time in the reports folder.
        /// </summary>
        public void CreateReportFileName()
        {
            Directory.CreateDirectory(TotalPath);
            TotalPathAndName = Path.Combine(TotalPath, "Report_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xml");
            LastReportFileName = TotalPathAndName;
        }

        /// <summary>
        /// Writes the report, with or without its end data, and signs the file.
        /// </summary>
        public bool StoreReportFile(string path, bool withEndData)
        {
            ViewReportOpsData End = EndData;
            try
            {
                if (!withEndData)
                    EndData = null;
                using (FileStream MyFile = File.Open(path, FileMode.Create))
                    new XmlSerializer(typeof(ViewReportData)).Serialize(MyFile, this);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                EndData = End;
            }
            return SigningXml.SignXmlFile(path, XmlKey);
        }

        /// <summary>
        /// Reads a report; false when it can't be read or when end data is asked for and the file
        /// has none.
        /// </summary>
        public bool LoadReportFromFile(string path, bool withEndData)
        {
            ViewReportData Report;
            try
            {
                using (FileStream MyFile = File.OpenRead(path))
                    Report = (ViewReportData)new XmlSerializer(typeof(ViewReportData)).Deserialize(MyFile);
            }
            catch (Exception)
            {
                return false;
            }
            if (withEndData && Report.EndData == null)
                return false;

            Header = Report.Header;
            StartData = Report.StartData;
            EndData = Report.EndData ?? new ViewReportOpsData();
            return true;
        }
    }
}
