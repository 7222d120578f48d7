/*
 * The Total counters page. While it is shown the worker reads data block 6, the error counters and
 * the error block over and over, and a timer shows the counters that the session report takes
 * from them. Leaving the page sends the worker back to the heartbeat.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace testcynotix1
{
    public class TabTotalCounters : UserControl
    {
        private Label Info = new Label();
        /// <summary>
        /// A Windows Forms timer, so Tick and the label update run on the UI thread.
        /// </summary>
        private Timer RefreshTimer = new Timer();

        public TabTotalCounters()
        {
            Info.Font = new Font("Courier New", 8.25F);
            Info.Location = new Point(12, 12);
            Info.AutoSize = true;
            Controls.Add(Info);
            Dock = DockStyle.Fill;
            // Twice a second, the label is rebuilt from the blocks that the worker keeps reading.
            RefreshTimer.Interval = 500;
            RefreshTimer.Tick += new EventHandler(RefreshTimer_Tick);
            ShowValues();
        }

        private void ShowValues()
        {
            Protocol Prot = Protocol.Instance;
            // The captions are padded to 40 characters, wider than on the main page, to fit the
            // longest caption.
            string Row = "{0,-40}: {1}\n";
            // The counters come from three blocks: gDB6, gErrors and gErrorCount. These are the
            // blocks EnterTab adds to the worker's list.
            Info.Text = String.Format(Row, "Successful executed cycles", Prot.gDB6.GreaseCyclesA)
                + String.Format(Row, "Total eeprom writes", Prot.gDB6.PowerDowns)
                + String.Format(Row, "Unsuccessful executed cycles", Prot.gErrors.TotalFailedCycles)
                + String.Format(Row, "Skipped cycles due empty reservoir", Prot.gErrorCount.EmptyReservoirCounter)
                + String.Format(Row, "Skipped cycles due system error", Prot.gErrorCount.SkippedCycleCounter)
                + String.Format(Row, "Pending period with disabled pump [min]", Prot.gDB6.CurrentHammerTimeWhilePumpDisabled)
                + String.Format(Row, "Total period with disabled pump [hour]", Prot.gDB6.TotalHammerTimeWhilePumpDisabled)
                + String.Format(Row, "Longest period with disabled pump [min]", Prot.gDB6.LongestHammerTimeWhilePumpDisabled) + "\n"
                + "Error delay counters\n"
                + String.Format(Row, "RTO", Prot.gErrorCount.RTOErrorCounter)
                + String.Format(Row, "MPS", Prot.gErrorCount.NGPErrorCounter)
                + String.Format(Row, "RDGR", Prot.gErrorCount.RDGErrorCounter)
                + String.Format(Row, "POC", Prot.gErrorCount.POCErrorCounter)
                + String.Format(Row, "POL", Prot.gErrorCount.POLErrorCounter)
                + String.Format(Row, "BADW", Prot.gErrorCount.BWEErrorCounter);
        }

        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            // Only redraws from memory. The worker, not the tick, reads the timer.
            ShowValues();
        }

        public void EnterTab(object sender, EventArgs e)
        {
            Protocol Prot = Protocol.Instance;
            // the worker must be idle before its list changes
            Prot.HaltCommunication();
            // The list is emptied first so that only the three blocks of this page are polled.
            Prot.EraseAutomatedList();
            Prot.AddToAutomatedList((byte)BlockList.TYPE.DAY6);
            Prot.AddToAutomatedList((byte)BlockList.TYPE.ERRORCOUNT);
            Prot.AddToAutomatedList((byte)BlockList.TYPE.ERRORS);
            // Started after all three blocks are in the list, so the first round already reads all
            // of them.
            Prot.StartAutoUpdate();
            // Started after the worker, so the first ticks show data that is being refreshed.
            RefreshTimer.Start();
        }

        public void LeaveTab(object sender, EventArgs e)
        {
            // The timer is stopped before communication resumes, so the label stops changing once
            // the page is left.
            RefreshTimer.Stop();
            Protocol.Instance.ResumeCommunication();
        }
    }
}
