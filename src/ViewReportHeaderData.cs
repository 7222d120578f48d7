/*
 * The header of a session report: service data from the user settings, installation and
 * subsidiary data filled in through the report editor, and the timer's identity and the current
 * user. Every field is text and starts empty, so no shown value is null.
 */
namespace testcynotix1
{
    public class ViewReportHeaderData
    {
        public string Country = "";
        public string Mechanic = "";
        public string ServiceDate = "";
        public string MachineType = "";
        public string ClientName = "";
        public string MachineHours = "";
        public string KmsMileage = "";
        public string MachineLicenseNumber = "";
        public string PumpSerialNumber = "";
        public string PumpRevisionNumber = "";
        public string InstallationDate = "";
        public string MaxMeasuredLinePressure = "";
        public string Remarks1 = "";
        public string Distributor = "";
        public string InspectorName = "";
        public string InspectionDate = "";
        public string ClaimNumber = "";
        public string ClaimDate = "";
        public string Remarks2 = "";
        public string PartNumberControlPcb = "";
        public string SerialNumberControlPcb = "";
        public string FirmwareVersion = "";
        public string LastUserId = "";
        public string LastUserAccessDate = "";
        public string LastParameterLoadUserId = "";
        public string LastParameterLoadDate = "";
        public string CurrentUserId = "";
        public string AuthorisationLevel = "";
    }
}
