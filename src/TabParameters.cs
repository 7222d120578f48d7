/*
 * The Parameters page: the seven values of the parameter block and the four of the green parameter
 * block in edit controls, within the limits that the blocks clamp to. Edits go straight into the
 * blocks, so File > Save parameters saves what the page shows, and the page shows the blocks again
 * when Protocol reports new data. The write button sends both blocks to the timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace testcynotix1
{
    public class TabParameters : UserControl
    {
        /// <summary>
        /// Each control's minimum and maximum match the limits its block clamps to. This lets
        /// ShowValues assign a block value without going outside the control's range.
        /// </summary>
        private NumericUpDown Period = NewNumber(1, 1092, 1, 0);
        /// <summary>
        /// The delivery control steps 0.2 with one decimal, and revolution delivery steps 0.1 with
        /// two. A typed value between steps is still passed on, and the block clamps it.
        /// </summary>
        private NumericUpDown Delivery = NewNumber(0.2M, 4.0M, 0.2M, 1);
        private NumericUpDown RevolutionDelivery = NewNumber(0.1M, 1.0M, 0.1M, 2);
        private NumericUpDown MREpercentage = NewNumber(10, 100, 1, 0);
        private NumericUpDown NumberOfAttempts = NewNumber(1, 20, 1, 0);
        private CheckBox EnableHammerOutput = new CheckBox();
        private CheckBox FunctionPedalInputInverted = new CheckBox();
        private NumericUpDown MaxPumpOcTime = NewNumber(10, 1000, 10, 0);
        private NumericUpDown MaxHammerOcTime = NewNumber(10, 1000, 10, 0);
        private NumericUpDown MaxLampOcTime = NewNumber(10, 1000, 10, 0);
        private NumericUpDown UsedPowerDownDataBlock = NewNumber(0, 7, 1, 0);
        private Button WriteButton = new Button();

        /// <summary>
        /// Set while the controls are filled from the blocks, so that their change events do not
        /// write half-shown values back.
        /// </summary>
        private bool Showing;
        /// <summary>
        /// Counts the rows already placed. The next row sits at y = 12 + 26 * Row, so the button
        /// below the eleven rows lands at y = 12 + 286 = 298.
        /// </summary>
        private int Row;

        public TabParameters()
        {
            AddRow("Cycle period [min]", Period);
            AddRow("Grease delivery [cc]", Delivery);
            AddRow("Revolution delivery [cc/r]", RevolutionDelivery);
            AddRow("Relieve valve watch period [%]", MREpercentage);
            AddRow("Number of attempts [x]", NumberOfAttempts);
            AddRow("Hydraulic hammer shutdown valve installed", EnableHammerOutput);
            AddRow("Command input (pin-3) stops interval timer", FunctionPedalInputInverted);
            AddRow("Pump oc time [msec]", MaxPumpOcTime);
            AddRow("Hammer oc time [msec]", MaxHammerOcTime);
            AddRow("Lamp oc time [msec]", MaxLampOcTime);
            AddRow("Powerdown block in use", UsedPowerDownDataBlock);

            WriteButton.Text = "Write to timer";
            // Row is 11 once all AddRow calls are done, so the button sits just below the last
            // control.
            WriteButton.Location = new Point(280, 12 + 26 * Row);
            WriteButton.Size = new Size(120, 23);
            WriteButton.Click += new EventHandler(WriteButton_Click);
            Controls.Add(WriteButton);
            Dock = DockStyle.Fill;

            // Whenever Protocol reports new data, the controls are refilled, so values read from
            // the timer or a file replace what the page shows.
            Protocol.Instance.DataIsUpdated += new Protocol.DataUpdateHandler(ShowValues);
            ShowValues();
        }

        /// <summary>
        /// Static so that the field initializers can call it before the constructor runs.
        /// </summary>
        private static NumericUpDown NewNumber(decimal min, decimal max, decimal step, int decimals)
        {
            NumericUpDown Number = new NumericUpDown();
            Number.Minimum = min;
            Number.Maximum = max;
            Number.Increment = step;
            Number.DecimalPlaces = decimals;
            return Number;
        }

        private void AddRow(string caption, Control edit)
        {
            Label Caption = new Label();
            Caption.Text = caption;
            Caption.Location = new Point(12, 15 + 26 * Row);
            Caption.Size = new Size(260, 20);
            edit.Location = new Point(280, 12 + 26 * Row);
            edit.Size = new Size(120, 20);
            // Any control that is not a CheckBox is cast to NumericUpDown. Passing any other
            // control type would throw InvalidCastException.
            if (edit is CheckBox)
                ((CheckBox)edit).CheckedChanged += new EventHandler(StoreValues);
            else
                ((NumericUpDown)edit).ValueChanged += new EventHandler(StoreValues);
            Controls.Add(Caption);
            Controls.Add(edit);
            Row++;
        }

        private void ShowValues()
        {
            ComBlockPara Para = Protocol.Instance.gParameter;
            ComBlockGreenPar Green = Protocol.Instance.gGreenPar;

            // Each assignment below raises a change event. Showing makes StoreValues return at
            // once, so a block is not overwritten with a mix of new and old control values.
            Showing = true;
            // Delivery and RevolutionDelivery are float in the block and are cast to decimal for
            // the control. The other values are whole numbers.
            Period.Value = Para.Period;
            Delivery.Value = (decimal)Para.Delivery;
            RevolutionDelivery.Value = (decimal)Para.RevolutionDelivery;
            MREpercentage.Value = Para.MREpercentage;
            NumberOfAttempts.Value = Para.NumberOfAttempts;
            EnableHammerOutput.Checked = Para.EnableHammerOutput;
            FunctionPedalInputInverted.Checked = Para.FunctionPedalInputInverted;
            MaxPumpOcTime.Value = Green.MaxPumpOcTime;
            MaxHammerOcTime.Value = Green.MaxHammerOcTime;
            MaxLampOcTime.Value = Green.MaxLampOcTime;
            UsedPowerDownDataBlock.Value = Green.UsedPowerDownDataBlock;
            Showing = false;
        }

        /// <summary>
        /// Puts every value into the blocks and shows them again as the blocks clamp them, so
        /// a delivery of 1.5 shows as 1.4.
        /// </summary>
        private void StoreValues(object sender, EventArgs e)
        {
            ComBlockPara Para = Protocol.Instance.gParameter;
            ComBlockGreenPar Green = Protocol.Instance.gGreenPar;

            // Checked after the block references are read. Nothing is written while the controls
            // are being filled.
            if (Showing)
                return;
            // The casts to int drop any fraction. This has no effect for controls with zero
            // decimal places, whose values are whole.
            Para.Period = (int)Period.Value;
            Para.Delivery = (float)Delivery.Value;
            Para.RevolutionDelivery = (float)RevolutionDelivery.Value;
            Para.MREpercentage = (int)MREpercentage.Value;
            Para.NumberOfAttempts = (int)NumberOfAttempts.Value;
            Para.EnableHammerOutput = EnableHammerOutput.Checked;
            Para.FunctionPedalInputInverted = FunctionPedalInputInverted.Checked;
            Green.MaxPumpOcTime = (int)MaxPumpOcTime.Value;
            Green.MaxHammerOcTime = (int)MaxHammerOcTime.Value;
            Green.MaxLampOcTime = (int)MaxLampOcTime.Value;
            Green.UsedPowerDownDataBlock = (int)UsedPowerDownDataBlock.Value;
            // Calls ShowValues so the controls show any value the blocks clamped. Its own Showing
            // flag stops this from calling StoreValues again.
            ShowValues();
        }

        private void WriteButton_Click(object sender, EventArgs e)
        {
            Protocol Prot = Protocol.Instance;
            bool Written;

            // The worker is halted so that its polling does not mix with the two block writes on
            // the serial link.
            Prot.HaltCommunication();
            // The && skips the green parameter block when the parameter block fails, so Written is
            // true only when both were taken.
            Written = Prot.SetDataBlock((int)BlockList.TYPE.PARA, true) && Prot.SetDataBlock((int)BlockList.TYPE.GREENPAR, true);
            // Runs whether or not the writes succeeded, so the worker goes on after a failed write
            // too.
            Prot.ResumeCommunication();

            if (Written)
                MyMessageBox.Show("The timer took the parameters.", "Cynotix PC-GINA", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MyMessageBox.Show("Failed to write the parameters to the timer !", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        public void EnterTab(object sender, EventArgs e)
        {
            // Refreshes the controls in case the blocks changed while another page was shown.
            ShowValues();
        }

        public void LeaveTab(object sender, EventArgs e)
        {
        }
    }
}
