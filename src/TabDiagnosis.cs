/*
 * The Diagnosis page. While it is shown the worker reads the dynamic process data and error blocks
 * over and over, and a timer shows the remaining period, revolutions and empty cycles with the
 * pending and stored error flags. Leaving the page sends the worker back to the heartbeat.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace testcynotix1
{
    public class TabDiagnosis : UserControl
    {
        /// <summary>
        /// The error bits of PendingErrors and StoredError with their names, as in the report.
        /// </summary>
        private static readonly int[] Bits = { 0x0001, 0x0002, 0x0010, 0x0020, 0x0040, 0x0080, 0x4000, 0x8000, 0x0004, 0x0100, 0x0200, 0x0400, 0x0800 };
        private static readonly string[] Names = { "Minimum pressure not reached", "Maximum pressure exceeded", "Empty reservoir",
            "Revolution time out drive shaft", "Pump motor open load", "Pump motor over current", "Pump short circuit",
            "Bad battery / bad wiring", "Low level", "Hammer valve open load", "Hammer valve over current", "Lamp open load",
            "Lamp over current" };

        private Label Info = new Label();
        private Timer RefreshTimer = new Timer();

        public TabDiagnosis()
        {
            Info.Font = new Font("Courier New", 8.25F);
            Info.Location = new Point(12, 12);
            Info.AutoSize = true;
            Controls.Add(Info);
            Dock = DockStyle.Fill;
            RefreshTimer.Interval = 500;
            RefreshTimer.Tick += new EventHandler(RefreshTimer_Tick);
            ShowValues();
        }

        private void ShowValues()
        {
            Protocol Prot = Protocol.Instance;
            string Row = "{0,-34}: {1}\n";
            string Text = String.Format(Row, "Remaining cycle time [s]", Prot.gPDDynamic.RemainingPeriod)
                + String.Format(Row, "Remaining revolutions", Prot.gPDDynamic.RemainingRevolutionCount)
                + String.Format(Row, "Remaining cycles empty", Prot.gPDDynamic.RemainingCyclesEmpty) + "\n"
                + String.Format("{0,-36}{1,-10}{2}\n", "Error bits", "Pending", "Stored");

            for (int i = 0; i < Bits.Length; i++)
                Text += String.Format("{0,-36}{1,-10}{2}\n", Names[i],
                    (Prot.gPDDynamic.PendingErrors & Bits[i]) > 0 ? "A" : "-", (Prot.gErrors.StoredError & Bits[i]) > 0 ? "A" : "-");
            Info.Text = Text;
        }

        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            ShowValues();
        }

        public void EnterTab(object sender, EventArgs e)
        {
            Protocol Prot = Protocol.Instance;
            // the worker must be idle before its list changes
            Prot.HaltCommunication();
            Prot.EraseAutomatedList();
            Prot.AddToAutomatedList((byte)BlockList.TYPE.PDDYNAMIC);
            Prot.AddToAutomatedList((byte)BlockList.TYPE.ERRORS);
            Prot.StartAutoUpdate();
            RefreshTimer.Start();
        }

        public void LeaveTab(object sender, EventArgs e)
        {
            RefreshTimer.Stop();
            Protocol.Instance.ResumeCommunication();
        }
    }
}
