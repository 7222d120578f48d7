/*
 * Main window of the service tool. Four tab pages each host a user control, and that control's
 * EnterTab and LeaveTab run as its page gains or loses focus. The menu switches pages, loads and
 * saves parameter files and opens the report viewer. Parameter values move between a
 * ParameterSettings file object and the gParameter and gGreenPar blocks of the shared Protocol
 * singleton, and Process is called after a load. When the form is first shown it writes a report
 * with header and start data; while closing it reads that report back, adds end data and stores it
 * again. A communication failure from Protocol is moved onto the UI thread, reported once, and
 * closes the form.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace testcynotix1
{
    public partial class FormMain : Form
    {
        /* Tab and tab pages */
        private TabMain MainTabControl;
        private TabParameters ParametersTabControl;
        private TabDiagnosis DiagnosisTabControl;
        private TabTotalCounters TotalCountersTabControl;

        /// <summary>
        /// The order in which the constructor adds these pages fixes the indices 0 to 3 that
        /// SelectTab uses in the menu handlers.
        /// </summary>
        private TabPage MainPage;
        private TabPage ParaPage;
        private TabPage DiagPage;
        private TabPage TotalCountersPage;
        /* Settings */
        private UserSetting Settings;
        /// <summary>
        /// Its gParameter, gGreenPar, gPDDynamic, gDB6, gErrorCount, gErrors, gInfo and gUserId
        /// blocks feed both the parameter file handlers and the session report.
        /// </summary>
        private Protocol Prot;
        private AuthorizationSetting Author;
        /// <summary>
        /// Set on the first communication failure so the warning box appears only once, even if the
        /// event fires again while the form is closing.
        /// </summary>
        private bool ComFailed;

        public FormMain()
        {
            InitializeComponent();

            MainTabControl = new TabMain();
            ParametersTabControl = new TabParameters();
            DiagnosisTabControl = new TabDiagnosis();
            TotalCountersTabControl = new TabTotalCounters();

            MainPage = new TabPage("Main");
            ParaPage = new TabPage("Parameters");
            DiagPage = new TabPage("Diagnosis");
            TotalCountersPage = new TabPage("Total counters");

            // Each user control goes onto its own page before the pages are added to tabControl1,
            // and the order of adding sets each tab's index.
            MainPage.Controls.Add(MainTabControl);
            ParaPage.Controls.Add(ParametersTabControl);
            DiagPage.Controls.Add(DiagnosisTabControl);
            TotalCountersPage.Controls.Add(TotalCountersTabControl);

            tabControl1.Controls.Add(MainPage);
            tabControl1.Controls.Add(ParaPage);
            tabControl1.Controls.Add(DiagPage);
            tabControl1.Controls.Add(TotalCountersPage);

            // Ties each page to its control, so EnterTab runs when the page is entered and
            // LeaveTab when it is left.
            MainPage.Enter += new EventHandler(MainTabControl.EnterTab);
            MainPage.Leave += new EventHandler(MainTabControl.LeaveTab);
            ParaPage.Enter += new EventHandler(ParametersTabControl.EnterTab);
            ParaPage.Leave += new EventHandler(ParametersTabControl.LeaveTab);
            DiagPage.Enter += new EventHandler(DiagnosisTabControl.EnterTab);
            DiagPage.Leave += new EventHandler(DiagnosisTabControl.LeaveTab);
            TotalCountersPage.Enter += new EventHandler(TotalCountersTabControl.EnterTab);
            TotalCountersPage.Leave += new EventHandler(TotalCountersTabControl.LeaveTab);

            // All three are singletons, so these fields hold the same objects that every other
            // Instance read in the program returns.
            Settings = UserSetting.Instance;
            Prot = Protocol.Instance;
            Author = AuthorizationSetting.Instance;

            // The handler can be called from a thread other than the UI thread, which is why
            // Prot_CommunicationFailed checks InvokeRequired.
            Prot.CommunicationFailed += new Protocol.CommunicationFailHandler(Prot_CommunicationFailed);

            // Load and save stay disabled until the first tab selection, when
            // tabControl1_Selecting enables both for the rest of the session.
            loadParametersToolStripMenuItem.Enabled = false;
            saveParametersToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// If the event is raised off the thread that created the form, Invoke runs
        /// SignalCommunicationFailed on the UI thread and waits for it, because the message box and
        /// Close must run on that thread.
        /// </summary>
        private void Prot_CommunicationFailed()
        {
            if(InvokeRequired)
                Invoke(new CommunicationFailed(SignalCommunicationFailed));
            else
                SignalCommunicationFailed();
        }

        /// <summary>
        /// Parameterless delegate that matches SignalCommunicationFailed, so the method can be
        /// passed to Invoke.
        /// </summary>
        private delegate void CommunicationFailed();

        private void SignalCommunicationFailed()
        { 
            if (!ComFailed )
            {
                MyMessageBox.Show("\r\nCommunication stopped, check your cable !", "Cynotix PC-GINA",
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ComFailed = true;
            }
            // Close runs on every call, not only the first, and it triggers FormMain_FormClosing,
            // which adds end data to the session report.
            Close();
        }

        /// <summary>
        /// Fires before every tab change, including the SelectTab calls from the menu; apart from a
        /// console trace, its only effect is to unlock load and save.
        /// </summary>
        private void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
        {
            Console.WriteLine("Tab index ={0:d}", tabControl1.SelectedIndex);
            loadParametersToolStripMenuItem.Enabled = true;
            saveParametersToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// Reads a .par file, copies its eleven values into Protocol.gParameter and gGreenPar,
        /// calls Process and shows the Parameters tab. The folder of the chosen file is remembered
        /// in UserSetting for the next load or save.
        /// </summary>
        private void loadParametersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog1.Title = "Load parameters";
            openFileDialog1.AddExtension = true;
            openFileDialog1.CheckPathExists = true;
            openFileDialog1.DefaultExt = "par";
            openFileDialog1.Filter = "Parameter files(*.par)|*.par";
            // FileName is cleared before the dialog opens, so a cancelled dialog leaves it empty
            // and the length test below skips the load.
            openFileDialog1.FileName = "";
            if (Settings.ParametersPath.Length > 0)
                openFileDialog1.InitialDirectory = Settings.ParametersPath;

            openFileDialog1.ShowDialog();

            if (openFileDialog1.FileName.Length > 0)
            {
                String Path;
                ParameterSettings PS = new ParameterSettings();
                Protocol MyProt;

                MyProt = Protocol.Instance;
                Path = openFileDialog1.FileName;

                // When LoadSetting returns false, Protocol is left untouched and only the warning
                // is shown.
                if (PS.LoadSetting(Path))
                {
                    MyProt.gParameter.Period = PS.Period;
                    MyProt.gParameter.Delivery = PS.Delivery;
                    MyProt.gParameter.EnableHammerOutput = PS.EnableHammerOutput;
                    MyProt.gParameter.FunctionPedalInputInverted = PS.FunctionPedalInputInverted;
                    MyProt.gParameter.RevolutionDelivery = PS.RevolutionDelivery;
                    MyProt.gParameter.MREpercentage = PS.MREpercentage;
                    MyProt.gParameter.NumberOfAttempts = PS.NumberOfAttempts;
                    MyProt.gGreenPar.MaxPumpOcTime = PS.MaxPumpOcTime;
                    MyProt.gGreenPar.MaxHammerOcTime = PS.MaxHammerOcTime;
                    MyProt.gGreenPar.MaxLampOcTime = PS.MaxLampOcTime;
                    MyProt.gGreenPar.UsedPowerDownDataBlock = PS.UsedPowerDownDataBlock;

                    // Process is called only after all eleven fields are assigned, so it sees the
                    // complete set from the file.
                    MyProt.Process();
                    // GetDirectoryName can throw on a malformed path. The error is swallowed, so
                    // the only effect is that the folder is not remembered.
                    try
                    {
                        Settings.ParametersPath = System.IO.Path.GetDirectoryName( Path);
                    }
                    catch(Exception)
                    {
                        // ignore
                    }

                    // Index 1 is the Parameters page, the second page added in the constructor.
                    tabControl1.SelectTab(1);
                }
                else
                {
                    MyMessageBox.Show("Failed to load the parameters !","Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// The reverse of loading: the current Protocol values are copied into a ParameterSettings
        /// before the dialog opens. Cancel discards that copy, and the folder is remembered only
        /// after StoreSetting succeeds.
        /// </summary>
        private void saveParametersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String Path;
            ParameterSettings PS = new ParameterSettings();
            Protocol MyProt;

            // get current parameters
            MyProt = Protocol.Instance;
            PS.Period = MyProt.gParameter.Period ;
            PS.Delivery = MyProt.gParameter.Delivery ;
            PS.EnableHammerOutput = MyProt.gParameter.EnableHammerOutput ;
            PS.FunctionPedalInputInverted = MyProt.gParameter.FunctionPedalInputInverted ;
            PS.RevolutionDelivery = MyProt.gParameter.RevolutionDelivery ;
            PS.MREpercentage = MyProt.gParameter.MREpercentage;
            PS.NumberOfAttempts = MyProt.gParameter.NumberOfAttempts;
            PS.MaxPumpOcTime = MyProt.gGreenPar.MaxPumpOcTime ;
            PS.MaxHammerOcTime = MyProt.gGreenPar.MaxHammerOcTime ;
            PS.MaxLampOcTime = MyProt.gGreenPar.MaxLampOcTime;
            PS.UsedPowerDownDataBlock = MyProt.gGreenPar.UsedPowerDownDataBlock;

            saveFileDialog1.Title = "Save parameters";
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.CheckPathExists = true;
            saveFileDialog1.OverwritePrompt = true;
            saveFileDialog1.DefaultExt = "par";
            saveFileDialog1.Filter = "Parameter files(*.par)|*.par";
            saveFileDialog1.FileName = "";
            if (Settings.ParametersPath.Length > 0)
                saveFileDialog1.InitialDirectory = Settings.ParametersPath;

            // Only an OK result writes the file; OverwritePrompt makes the dialog ask before
            // replacing an existing one.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Path = saveFileDialog1.FileName;
                if (!(PS.StoreSetting(Path)))
                {
                    MyMessageBox.Show("Failed to store the parameters !","Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    try
                    {
                        Settings.ParametersPath = System.IO.Path.GetDirectoryName(Path);
                    }
                    catch(Exception)
                    {
                        // ignore
                    }
                }
            }
        }

        /// <summary>
        /// Runs once, when the form first appears. CreateReportFileName must come before
        /// StoreReportFile because the store uses TotalPathAndName. Header and start data are then
        /// filled from UserSetting, AuthorizationSetting and the Protocol blocks.
        /// </summary>
        private void FormMain_Shown(object sender, EventArgs e)
        {
            ViewReportData Report = new ViewReportData();
            Report.CreateReportFileName();
            GetReportHeaderData(ref Report);
            // StartData is passed by ref, so GetReportOperationData writes into the field of
            // Report itself.
            GetReportOperationData(ref Report.StartData);
            Report.StoreReportFile(Report.TotalPathAndName, false);
        }

        /// <summary>
        /// Fills one operation record from the live Protocol blocks. It serves StartData on show
        /// and EndData on close, so both halves of the report carry the same fields, read at
        /// different moments.
        /// </summary>
        private void GetReportOperationData(ref ViewReportOpsData Data)
        {
            DateTime d = DateTime.Now;
            // Day, abbreviated month name from the current culture, four-digit year and 24-hour
            // time.
            Data.StartStopDate = d.ToString("dd-MMM-yyyy HH:mm");
            Data.Period = Prot.gParameter.Period;
            Data.Delivery = Prot.gParameter.Delivery;
            Data.EnableHammerOutput = Prot.gParameter.EnableHammerOutput;
            Data.FunctionPedalInputInverted = Prot.gParameter.FunctionPedalInputInverted;
            Data.RevolutionDelivery = Prot.gParameter.RevolutionDelivery;
            Data.MREpercentage = Prot.gParameter.MREpercentage;
            Data.NumberOfAttempts = Prot.gParameter.NumberOfAttempts;
            Data.MaxPumpOcTime = Prot.gGreenPar.MaxPumpOcTime;
            Data.MaxHammerOcTime = Prot.gGreenPar.MaxHammerOcTime;
            Data.MaxLampOcTime  = Prot.gGreenPar.MaxLampOcTime;
            Data.UsedPowerDownDataBlock = Prot.gGreenPar.UsedPowerDownDataBlock;
            Data.RemainingCycleTime = Prot.gPDDynamic.RemainingPeriod;
            Data.RemainingRevolutions = Prot.gPDDynamic.RemainingRevolutionCount;
            Data.RemainingCyclesEmpty = Prot.gPDDynamic.RemainingCyclesEmpty;
            Data.TotalCompletedCycles = Prot.gDB6.GreaseCyclesA;
            Data.SkippedCyclesEmpty = Prot.gErrorCount.EmptyReservoirCounter;
            Data.SkippedCyclesFault = Prot.gErrorCount.SkippedCycleCounter;
            Data.PendingPumpOffPeriod = Prot.gDB6.CurrentHammerTimeWhilePumpDisabled;
            Data.TotalPumpOffPeriod = Prot.gDB6.TotalHammerTimeWhilePumpDisabled;
            Data.LongestPumpOffPeriod  = Prot.gDB6.LongestHammerTimeWhilePumpDisabled;
            // Several report fields come from counters with other names, such as TotalEepromWrites
            // from gDB6.PowerDowns and MPSDelayCounter from NGPErrorCounter.
            Data.TotalEepromWrites = Prot.gDB6.PowerDowns;
            Data.RTODelayCounter = Prot.gErrorCount.RTOErrorCounter;
            Data.MPSDelayCounter = Prot.gErrorCount.NGPErrorCounter;
            Data.RDGRDelayCounter = Prot.gErrorCount.RDGErrorCounter;
            Data.POCDelayCounter = Prot.gErrorCount.POCErrorCounter;
            Data.POLDelayCounter = Prot.gErrorCount.POLErrorCounter; 
            Data.BADWDelayCounter = Prot.gErrorCount.BWEErrorCounter;
            Data.TotalErrors = Prot.gErrors.TotalFailedCycles;

            // Each flag tests one bit of PendingErrors. For example, 0x4081 sets MinimumPressure,
            // PumpOverCurrent and PumpShortCircuit and leaves the rest false. Bits 0x0008, 0x1000
            // and 0x2000 are not read.
            Data.Pending.MinimumPressure = (Prot.gPDDynamic.PendingErrors & 0x0001) > 0 ;
            Data.Pending.RelieveDuringGrease = (Prot.gPDDynamic.PendingErrors & 0x0002) > 0 ;
            Data.Pending.LowLevel = (Prot.gPDDynamic.PendingErrors & 0x0004)  > 0 ;
            Data.Pending.ReservoirEmpty =(Prot.gPDDynamic.PendingErrors & 0x0010)  > 0 ;
            Data.Pending.RevolutionTimeOut = (Prot.gPDDynamic.PendingErrors & 0x0020)  > 0 ;
            Data.Pending.PumpOpenLoad =(Prot.gPDDynamic.PendingErrors & 0x0040)  > 0 ;
            Data.Pending.PumpOverCurrent = (Prot.gPDDynamic.PendingErrors & 0x0080)  > 0 ;
            Data.Pending.PumpShortCircuit = (Prot.gPDDynamic.PendingErrors & 0x4000)  > 0 ;
            Data.Pending.HammerValveOpenLoad = (Prot.gPDDynamic.PendingErrors & 0x0100)  > 0 ;
            Data.Pending.HammerValveOverCurrent = (Prot.gPDDynamic.PendingErrors & 0x0200)  > 0 ;
            Data.Pending.LampOpenLoad = (Prot.gPDDynamic.PendingErrors & 0x0400)  > 0 ;
            Data.Pending.LampOverCurrent = (Prot.gPDDynamic.PendingErrors & 0x0800)  > 0 ;
            Data.Pending.BadWiring = (Prot.gPDDynamic.PendingErrors & 0x08000) > 0;

            // The same bit-to-flag mapping as the pending set, applied to gErrors.StoredError.
            Data.Stored.MinimumPressure = (Prot.gErrors.StoredError & 0x0001)  > 0 ;
            Data.Stored.RelieveDuringGrease = (Prot.gErrors.StoredError & 0x0002) > 0 ;
            Data.Stored.LowLevel = (Prot.gErrors.StoredError & 0x0004) > 0 ;
            Data.Stored.ReservoirEmpty = (Prot.gErrors.StoredError & 0x0010) > 0 ;
            Data.Stored.RevolutionTimeOut = (Prot.gErrors.StoredError & 0x0020) > 0 ;
            Data.Stored.PumpOpenLoad = (Prot.gErrors.StoredError & 0x0040) > 0 ;
            Data.Stored.PumpOverCurrent = (Prot.gErrors.StoredError & 0x0080) > 0 ;
            Data.Stored.PumpShortCircuit = (Prot.gErrors.StoredError & 0x4000) > 0 ;
            Data.Stored.HammerValveOpenLoad = (Prot.gErrors.StoredError & 0x0100) > 0 ;
            Data.Stored.HammerValveOverCurrent = (Prot.gErrors.StoredError & 0x0200) > 0 ;
            Data.Stored.LampOpenLoad = (Prot.gErrors.StoredError & 0x0400) > 0 ;
            Data.Stored.LampOverCurrent = (Prot.gErrors.StoredError & 0x0800) > 0 ;
            Data.Stored.BadWiring = (Prot.gErrors.StoredError & 0x08000) > 0;

        }

        /// <summary>
        /// The header draws on three sources: service details from UserSetting, identity and
        /// last-access data read from the controller's gInfo and gUserId, and the current dealer
        /// from AuthorizationSetting.
        /// </summary>
        private void GetReportHeaderData(ref ViewReportData Report)
        {
            Report.Header.Country = Settings.Country;
            Report.Header.Mechanic = Settings.Mechanic;
            Report.Header.ServiceDate = Settings.ServiceDate;
            Report.Header.MachineType = Settings.MachineType;
            Report.Header.ClientName = Settings.ClientName;
            Report.Header.MachineHours = Settings.MachineHours;
            Report.Header.KmsMileage = Settings.Mileage; 
            Report.Header.MachineLicenseNumber = Settings.MachineNumber;
            // This tool always writes these header fields empty.
            Report.Header.PumpSerialNumber = "";
            Report.Header.PumpRevisionNumber = "";
            Report.Header.InstallationDate = "";
            Report.Header.MaxMeasuredLinePressure = "";
            Report.Header.Remarks1 = "";
            Report.Header.Distributor = "";
            Report.Header.InspectorName = "";
            Report.Header.InspectionDate = "";
            Report.Header.ClaimNumber = "";
            Report.Header.ClaimDate = "";
            Report.Header.Remarks2 = "";

            Report.Header.PartNumberControlPcb = Prot.gInfo.PartNumber;
            Report.Header.SerialNumberControlPcb = Prot.gInfo.SerialNumber;
            Report.Header.FirmwareVersion = Prot.gInfo.Version;
            Report.Header.LastUserId = Prot.gUserId.LastUserId ;
            Report.Header.LastUserAccessDate = Prot.gUserId.LastUserDate ;
            Report.Header.LastParameterLoadUserId = Prot.gUserId.LastParameterLoad ;
            Report.Header.LastParameterLoadDate = Prot.gUserId.LastParameterLoadDate ;
            // current user info
            Report.Header.CurrentUserId = Author.DealerId ;
            // UserLevel is an int, so the report stores its number as text, for example "2".
            Report.Header.AuthorisationLevel = Author.UserLevel.ToString();
        }

        /// <summary>
        /// Reads the report back through the TotalPathAndName of a fresh ViewReportData. Only if
        /// that load succeeds is EndData filled and the file stored again; otherwise the report
        /// keeps only its start data. Closing is never cancelled here.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            ViewReportData Report = new ViewReportData();
            if (Report.LoadReportFromFile(Report.TotalPathAndName, false))
            {
                GetReportOperationData(ref Report.EndData);
                Report.StoreReportFile(Report.TotalPathAndName, true);
            }
        }

        private void viewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shown modally, so the main form is blocked until the viewer closes.
            FormViewReport form = new FormViewReport(true);
            form.ShowDialog() ;
        }

        /// <summary>
        /// Indices 0 to 3 match the order in which the constructor added the pages, and each switch
        /// raises tabControl1_Selecting.
        /// </summary>
        private void mainToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tabControl1.SelectTab(0);
        }

        private void parametersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tabControl1.SelectTab(1);
        }

        private void diagnosisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tabControl1.SelectTab(2);
        }

        private void countersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tabControl1.SelectTab(3);
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shown modally, like the report viewer.
            FormAbout form = new FormAbout();
            form.ShowDialog();
        }
    }
}
