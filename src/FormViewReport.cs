/*
 * Lists report files in a tree and shows one report at a time as aligned plain text in
 * richTextBox1. Clicking a file node verifies the file's XML signature against Report.XmlKey,
 * loads it into the shared Report buffer and writes header, start and (when present) end sections
 * through the AddView helpers. On Load the buffer and the reports folder are created, and then the
 * tree is built; Shown then walks the tree along MyDocPath and can open the last created report.
 * LastSelectedFileName and LastSelectedFileLoadSuccessfully pass the outcome of the last click to
 * the Edit and Print menu handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;


namespace testcynotix1
{
    public partial class FormViewReport : Form
    {
        /// <summary>
        /// Win32 scroll constants for the SendMessage call in FormViewReport_Shown: WM_HSCROLL with
        /// SB_RIGHT scrolls the tree to its right edge so deep paths stay visible.
        /// </summary>
        private const int SB_RIGHT = 7;
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern Int32 SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
        const int WM_HSCROLL = 0x0114;

        /// <summary>
        /// Holds the reports folder from Report.TotalPath, or the full path of the last created
        /// report when bShowLastCreatedReportFile is set; FindNodeInHierarchy splits it on
        /// backslashes.
        /// </summary>
        string MyDocPath; 
        /// <summary>
        /// One buffer reused for every file that is loaded; it is created in FormViewReport_Load,
        /// so nothing may use it before the form's Load event.
        /// </summary>
        ViewReportData Report;

        /// <summary>
        /// Both fields are set on every click, failures included, so Edit and Print act only on the
        /// file currently shown.
        /// </summary>
        bool LastSelectedFileLoadSuccessfully;
        string LastSelectedFileName;

        FileExplorer_TreeView.FileExplorer fe = new FileExplorer_TreeView.FileExplorer();

        /// <summary>
        /// Copied from the constructor argument; it decides whether Load points MyDocPath at a file
        /// instead of the folder.
        /// </summary>
        bool bShowLastCreatedReportFile = false;

        public FormViewReport(bool ShowReportFile)
        {
            bShowLastCreatedReportFile = ShowReportFile;
            InitializeComponent();
            // Expansion is lazy: BeforeExpand fills a node's children only when the user, or
            // FindNodeInHierarchy, opens it.
            this.treeView1.BeforeExpand += new TreeViewCancelEventHandler(treeView1_BeforeExpand);
            this.Load += new EventHandler(Form_Load);
        }

        private void Form_Load(object sender, EventArgs e)
        {
            fe.CreateTree(this.treeView1);
        }

        void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // A first child with empty text marks a node whose folder has not been read yet; this
            // relies on every expandable node having at least one child.
            if (e.Node.Nodes[0].Text == "")
                fe.EnumerateDirectory(e.Node);
        }

        /// <summary>
        /// Subscribed by InitializeComponent, which runs before the constructor adds Form_Load, so
        /// this handler runs first on Load and Report and MyDocPath exist before the tree is built.
        /// </summary>
        private void FormViewReport_Load(object sender, EventArgs e)
        {
            // create empty report buffer
            Report = new ViewReportData();

            // get path
            MyDocPath = Report.TotalPath;

            // create reports directory if it does not exist on this location
            if (Directory.Exists(MyDocPath) != true) Directory.CreateDirectory(MyDocPath);

            // show last file ?
            if (bShowLastCreatedReportFile) MyDocPath = Report.TotalPathAndName;
        }

        /// <summary>
        /// Content is shown only when the path is non-empty, the signature verifies and the load
        /// succeeds; in every other case the box holds only a failure line naming the file.
        /// </summary>
        private void ShowDataFromSelectedFile(string FullPath)
        {
            bool bLoadedSuccessfully = false;
            // do nothing if no file is selected
            if (FullPath.Length > 0)
            {
                // Checking the signature first means a file that fails it never reaches
                // LoadReportFromFile and never touches the Report buffer.
                if (SigningXml.VerifyXmlFile(FullPath, Report.XmlKey))
                {
                    // show data
                    bLoadedSuccessfully = UpdateReportForm(FullPath);
                }
            }
            // error message
            if (!bLoadedSuccessfully)
            {
                // nothing to show
                this.richTextBox1.Clear();

                string temp = "\n\n Failed to load file: " + Path.GetFileName(FullPath) + " !";
                this.richTextBox1.AppendText(temp);
            }

            // Recorded after the outcome is known, so a failed click turns Edit and Print off
            // until a good file is chosen.
            LastSelectedFileName = FullPath;
            LastSelectedFileLoadSuccessfully = bLoadedSuccessfully;
        }                    

        /// <summary>
        /// ok remembers which load call succeeded: only the first one leads to the end section, so
        /// a file read by the fallback call shows header and start data only. Returns false without
        /// touching the box when both calls fail.
        /// </summary>
        bool UpdateReportForm(string FileName)
        {
            bool ok = Report.LoadReportFromFile(FileName, true);
            // backwards compatible with reports before v1.0.1.1
            if (ok == false)
            {
                if (Report.LoadReportFromFile(FileName, false)==false) return false;
            }

            this.richTextBox1.Clear();
            // Records in the buffer the path of the file now held in it.
            Report.TotalPathAndName = FileName;

            ShowHeaderInfoOnForm();

            ShowStartData();

            // optional
            if(ok) ShowEndData();

            return true;
        }

        /// <summary>
        /// Writes five header blocks, each a title line, label/value rows and a blank line; the two
        /// remark texts are wrapped by AddViewRemark under an empty-valued label row.
        /// </summary>
        void ShowHeaderInfoOnForm()
        {
            AddView("Mechanic info");
            AddViewTab("Country", Report.Header.Country);
            AddViewTab("Mechanic", Report.Header.Mechanic);
            AddViewTab("Service date", Report.Header.ServiceDate);
            AddViewNewLine();

            AddView("Machine info");
            AddViewTab("Machine type", Report.Header.MachineType);
            AddViewTab("Client name", Report.Header.ClientName);
            AddViewTab("Machine hours", Report.Header.MachineHours);
            AddViewTab("km / mileage", Report.Header.KmsMileage);
            AddViewTab("Machine (license) number", Report.Header.MachineLicenseNumber);
            AddViewNewLine();

            AddView("Installation info");
            AddViewTab("Pump serial number", Report.Header.PumpSerialNumber);
            AddViewTab("Revision number pump", Report.Header.PumpRevisionNumber);
            AddViewTab("Installation date", Report.Header.InstallationDate);
            AddViewTab("Max. measured line pressure", Report.Header.MaxMeasuredLinePressure);
            AddViewTab("Fault findings (remarks)", "");
            AddViewRemark(Report.Header.Remarks1);
            AddViewNewLine();

            AddView("Subsidiary data");
            AddViewTab("Distributor", Report.Header.Distributor);
            AddViewTab("Inspector", Report.Header.InspectorName);
            AddViewTab("Inspection date", Report.Header.InspectionDate);
            AddViewTab("Claim number", Report.Header.ClaimNumber);
            AddViewTab("Claim date", Report.Header.ClaimDate);
            AddViewTab("Fault findings (remarks)", "");
            AddViewRemark(Report.Header.Remarks2);
            AddViewNewLine();

            AddView("Timer/user data");
            AddViewTab("Part number control board", Report.Header.PartNumberControlPcb);
            AddViewTab("serial number control board", Report.Header.SerialNumberControlPcb);
            AddViewTab("Timer version", Report.Header.FirmwareVersion);
            AddViewTab("Last user ID", Report.Header.LastUserId);
            AddViewTab("Access date of last user", Report.Header.LastUserAccessDate);
            AddViewTab("Last parameter load ID", Report.Header.LastParameterLoadUserId);
            AddViewTab("Date of last parameter load", Report.Header.LastParameterLoadDate);
            AddViewTab("Current user ID", Report.Header.CurrentUserId);
            AddViewTab("Access level", Report.Header.AuthorisationLevel);
            AddViewNewLine();
        }

        void ShowStartData()
        {
            AddView("Situation at start");
            ShowOperationsData(Report.StartData);
        }

        void ShowEndData()
        {
            AddView("Situation at end");
            ShowOperationsData(Report.EndData);
        }

        /// <summary>
        /// One layout serves both the start and the end snapshot, so a change here alters both
        /// sections.
        /// </summary>
        void ShowOperationsData(ViewReportOpsData Data)
        {
            AddViewTab("Time", Data.StartStopDate);
            AddViewNewLine();

            AddView("Parameters");
            // Rounded to one decimal, for example 12.34 gives 12.3; AddViewTab formats a double
            // again with one decimal place.
            AddViewTab("Grease delivery [cc]", Math.Round(Data.Delivery, 1)); 
            AddViewTab("Cycle period [min]", Data.Period);
            AddViewTab("Relieve valve watch period [%]", Data.MREpercentage);
            AddViewTab("Number of attempts[x]", Data.NumberOfAttempts);
            AddViewTab("Revolution delivery [cc/r]", Math.Round(Data.RevolutionDelivery, 1));
            AddViewTab("Pump oc time [msec]", Data.MaxPumpOcTime);
            AddViewTab("Hammer oc time [msec]", Data.MaxHammerOcTime);
            AddViewTab("Lamp oc time [msec]", Data.MaxLampOcTime);
            AddViewTab("Powerdown block in use", Data.UsedPowerDownDataBlock);

            // The flag only picks the wording of the row; false means the command input starts the
            // interval timer.
            if (Data.FunctionPedalInputInverted == false)
            {
                AddViewTab("When command input (pin-3) active ", "start interval timer");
            }
            else
            {
                AddViewTab("When command input (pin-3) active ", "stop interval timer");
            }
            
            if (Data.EnableHammerOutput == false)
            {
                AddViewTab("Hydraulic hammer shutdown valve", "not installed");
            }
            else
            {
                AddViewTab("Hydraulic hammer shutdown valve", "installed");
            }
            AddViewNewLine();

            AddView("Variables");
            AddViewTab("Remaining cycle time[s]", Data.RemainingCycleTime);
            AddViewTab("Remaining revolutions", Data.RemainingRevolutions);
            AddViewTab("Remaining cycles empty", Data.RemainingCyclesEmpty); 

            AddView("Error delay counters");
            AddViewTab("RTO", Data.RTODelayCounter);
            AddViewTab("MPS", Data.MPSDelayCounter);
            AddViewTab("RDGR", Data.RDGRDelayCounter);
            AddViewTab("POC", Data.POCDelayCounter);
            AddViewTab("POL", Data.POLDelayCounter);
            AddViewTab("BADW", Data.BADWDelayCounter);
            AddViewNewLine(); 

            AddView("Pending error bits");
            // Bool flags appear as √ or 0 through AddViewTab; the pending block lists thirteen
            // flags, while the stored block below lists only the first eight of them.
            AddViewTab("Minimum pressure not reached", Data.Pending.MinimumPressure);
            AddViewTab("Maximum pressure exceeded", Data.Pending.RelieveDuringGrease);
            AddViewTab("Empty reservoir", Data.Pending.ReservoirEmpty);
            AddViewTab("Revolution time out drive shaft", Data.Pending.RevolutionTimeOut);
            AddViewTab("Pump motor open load", Data.Pending.PumpOpenLoad);
            AddViewTab("Pump motor over current", Data.Pending.PumpOverCurrent);
            AddViewTab("Pump short circuit", Data.Pending.PumpShortCircuit);
            AddViewTab("Bad battery / bad wiring", Data.Pending.BadWiring);
            AddViewTab("Low level", Data.Pending.LowLevel);
            AddViewTab("Hammer valve open load", Data.Pending.HammerValveOpenLoad);
            AddViewTab("Hammer valve over current", Data.Pending.HammerValveOverCurrent);
            AddViewTab("Lamp open load", Data.Pending.LampOpenLoad);
            AddViewTab("Lamp over current", Data.Pending.LampOverCurrent);
            AddViewNewLine();

            AddView("System counters");
            AddViewTab("Successful executed cycles", Data.TotalCompletedCycles);
            AddViewTab("Total eeprom writes", Data.TotalEepromWrites);
            AddViewNewLine();
            
            AddView("Error periods");
            AddViewTab("Unsuccessful executed cycles", Data.TotalErrors);
            AddViewTab("Skipped cycles due empty reservoir", Data.SkippedCyclesEmpty);
            AddViewTab("Skipped cycles due system error", Data.SkippedCyclesFault);            
            AddViewTab("Pending period with disabled pump[min]", Data.PendingPumpOffPeriod);
            AddViewTab("Total period with disabled pump [hour]", Data.TotalPumpOffPeriod);
            AddViewTab("Longest period with disabled pump[min]", Data.LongestPumpOffPeriod);            
            AddViewNewLine();

            AddView("Stored error bits");
            AddViewTab("Minimum pressure not reached", Data.Stored.MinimumPressure);
            // The label stands for the RelieveDuringGrease flag, the same pairing as in the
            // pending block.
            AddViewTab("Maximum pressure exceeded", Data.Stored.RelieveDuringGrease); 
            AddViewTab("Empty reservoir", Data.Stored.ReservoirEmpty);
            AddViewTab("Revolution time out drive shaft", Data.Stored.RevolutionTimeOut);
            AddViewTab("Pump motor open load", Data.Stored.PumpOpenLoad);
            AddViewTab("Pump motor over current", Data.Stored.PumpOverCurrent);
            AddViewTab("Pump short circuit", Data.Stored.PumpShortCircuit);
            AddViewTab("Bad battery / bad wiring", Data.Stored.BadWiring);
            AddViewNewLine();
        }

        /// <summary>
        /// Wraps a remark into rows of at most 60 characters, each prefixed with "    &gt;". A
        /// newline within the first 60 characters ends the row and is removed with it (skip = 1); a
        /// longer stretch is cut at 60 and carries on in the next row. Example: "abc\ndef" gives
        /// rows "abc" and "def"; 70 characters without a newline give 60 and 10. A leading newline
        /// gives an empty row, and an empty text writes nothing.
        /// </summary>
        void AddViewRemark(string Text)
        {
            string Row;
            string Temp;

            int TotalLength = 60;
            int len;
            int skip;

            while (Text.Length > 0)
            {
                skip = 0;

                len = Text.IndexOf('\n');

                if (len == -1)
                {
                    if (Text.Length > TotalLength)
                    {
                        len = TotalLength;
                    }
                    else
                    {
                        len = Text.Length;
                    }
                }
                else if (len > TotalLength)
                {
                    len = TotalLength;
                }
                else
                {
                    skip = 1;
                }
                Row = Text.Substring(0, len);
                Temp = "    >" + Row + "\n";
                this.richTextBox1.AppendText(Temp);
                // Removing the row plus the skipped newline shrinks Text on every pass, since len
                // is never negative here, so the loop ends.
                Text = Text.Remove(0, Row.Length+skip); // remove the bit that this line representing
            }
        }

        /// <summary>
        /// Writes a column heading with "Pending" starting at column 45 and "Stored" at column 55,
        /// made to sit above rows built by GetErrorFlagText.
        /// </summary>
        void AddCountersFlagText()
        {
            string Row = String.Format("{0,-45}{1,-10}{2,-10}\n", " ",  "Pending", "Stored");
            this.richTextBox1.AppendText(Row);
        }

        /// <summary>
        /// Returns "A" for a set flag and "-" for a clear one, each padded to 10 characters after
        /// three spaces; for example (true, false) gives "   A         -         ".
        /// </summary>
        string GetErrorFlagText(bool Pending, bool Stored)
        {
            string Row;
            string Pnd;
            string Str;

            if (Pending) Pnd = "A";
            else Pnd = "-";

            if (Stored) Str = "A";
            else Str = "-";

            Row = String.Format("   {0,-10}{1,-10}", Pnd, Str);

            return Row;
        }

        /// <summary>
        /// Writes a section title on its own line.
        /// </summary>
        void AddView(string Row)
        {
            Row = Row + "\n";
            this.richTextBox1.AppendText(Row);
        }

        void AddViewNewLine()
        {
            this.richTextBox1.AppendText("\n");
        }

        /// <summary>
        /// Turns one label/value pair into a fixed-width row: bools become √ or 0, doubles one
        /// decimal, everything else ToString. Value must not be null, because GetType is called
        /// before the try block.
        /// </summary>
        void AddViewTab(string Label, object Value)
        {
            string Row;

            if (Value.GetType() == typeof(bool))
            {
                if ((bool)Value)
                {
                    Row = "√";
                }
                else
                {
                    Row = "0";
                }
            }
            else
            {
                // cannot convert false value error in case bool value
                try
                {
                    if (Value.GetType() == typeof(double))
                    {
                        // Uses the current culture, so 3.14159 shows as "3.1" or "3,1" depending
                        // on the machine's decimal separator.
                        Row = String.Format("{0:0.0}", Value);
                    }
                    else
                    {
                        Row = Value.ToString();
                    }
                }
                catch (Exception)
                {
                    Row = "Conversion ERROR !";
                }
            }

            // Three padding spaces plus a space place the label at column 4, padded to 40, so the
            // colon always falls at column 44; with the form's Courier New font the values line
            // up. For example "RTO" with 5 gives "    RTO", spaces up to the colon, then "5".
            Row = String.Format("{0,-3} {1,-40}:{2,-20}\n", " ", Label, Row);
            this.richTextBox1.AppendText(Row);
        }

        /// <summary>
        /// Handler of the menu item labelled Edit. It passes only the file name, not the full path,
        /// to the modal FormViewReportData, and on OK it verifies and reloads the same file so the
        /// view shows the saved state.
        /// </summary>
        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (LastSelectedFileLoadSuccessfully == false) return;

            string FileName = Path.GetFileName(LastSelectedFileName);

            FormViewReportData frm = new FormViewReportData(FileName);
            DialogResult ret = frm.ShowDialog();

            // Reload after edit
            if (ret == DialogResult.OK)
            {
                ShowDataFromSelectedFile(LastSelectedFileName);
            }
        }

        /// <summary>
        /// Prints exactly the text now in the box, under a heading of the program name, version and
        /// the report file name; the guard ensures that text belongs to a successfully loaded file.
        /// </summary>
        private void printReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (LastSelectedFileLoadSuccessfully == false) return;

            PrintText pt = new PrintText();
            string head = FormAbout.GetNameAndVersionString();
            head = head + ", Report file: <" + Path.GetFileName(LastSelectedFileName) + ">";
            pt.Start(this.richTextBox1.Text, head);
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // only files contain report data
            if (e.Node.Tag != null && (string)e.Node.Tag == "File")
            {
                // TreeNode.FullPath joins the node texts with the tree's path separator, which by
                // default is a backslash, and this is the path handed to verification.
                string FullPath = e.Node.FullPath;
                ShowDataFromSelectedFile(FullPath);
            }
        }

        /// <summary>
        /// Walks the tree one level per backslash-separated part of MyDocPath, expanding and
        /// selecting the first node whose FullPath contains the path built so far, then descending
        /// into its children. Returns true only when every part was matched; any exception leaves
        /// it false.
        /// </summary>
        bool FindNodeInHierarchy()
        {
            bool InPath = false;
            bool FileFound = false;
            int count = 0;
            int n = 0;
            int i;
            string path = null;
            TreeNodeCollection nodes = this.treeView1.Nodes;

            string[] fullNodePath = new string[0];

            try
            {
                // For "C:\Reports\a.xml" the built path grows as "C:\", then "C:\\Reports", then
                // "C:\\Reports\a.xml". These match FullPath when the root node's text ends in a
                // backslash, because TreeView adds its separator after it.
                fullNodePath = MyDocPath.Split('\\');

                // expand and select last sub item for this path
                foreach (string str in fullNodePath)
                {
                    InPath = false;

                    if (n == 0)
                    {
                        path += str;
                        path += "\\";
                    }
                    else
                    {
                        path += "\\";
                        path += str;
                    }

                    for (i = 0; i < nodes.Count; i++)
                    {
                        // Contains, not equality, so a node whose path merely includes the built
                        // text is accepted, and the first such node wins.
                        if (nodes[i].FullPath.Contains(path) == true)
                        {
                            InPath = true;
                            count++;
                            break;
                        }
                    }

                    if (InPath == false)
                    {
                        // leave loop and do not increment counter
                        break;
                    }

                    // expand current node
                    nodes[i].Expand();

                    // select
                    treeView1.SelectedNode = nodes[i];
                    // Moves keyboard focus to the tree so the selected node is highlighted.
                    treeView1.Select();

                    // move depper in hierarchy
                    nodes = nodes[i].Nodes;

                    //next pathname
                    n = n + 1;
                }

                // all pathnames in report file path found in hierarchy?
                if (count == fullNodePath.Length) FileFound = true;

            }
            catch (Exception)
            {
            }

            return FileFound;
        }

        /// <summary>
        /// Runs after both Load handlers, so the tree and MyDocPath are ready. A report is shown
        /// only when the whole path was found and the flag is set; otherwise only the folder chain
        /// is expanded and selected.
        /// </summary>
        private void FormViewReport_Shown(object sender, EventArgs e)
        {
            bool bFileFoundInHierarchy = FindNodeInHierarchy();

            // was the file in the directory and is this showfile active ?
            if (bFileFoundInHierarchy)
            {
                if (bShowLastCreatedReportFile)
                {
                    ShowDataFromSelectedFile(MyDocPath);
                }
            }

            // scroll as much to the right border as possible
            SendMessage(treeView1.Handle, WM_HSCROLL, new IntPtr(SB_RIGHT), new IntPtr(0));
        }
    }
}
