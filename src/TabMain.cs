/*
 * The Main page: the timer's identity and last access, read from the product information and user
 * id blocks, and the current user from the authorisation settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace testcynotix1
{
    public class TabMain : UserControl
    {
        /// <summary>
        /// The one label holds every row. The monospaced font and the fixed-width format in
        /// ShowValues keep the colons in one column.
        /// </summary>
        private Label Info = new Label();

        public TabMain()
        {
            Info.Font = new Font("Courier New", 8.25F);
            Info.Location = new Point(12, 12);
            Info.AutoSize = true;
            Controls.Add(Info);
            Dock = DockStyle.Fill;
            // The constructor fills the label once so that the page has text before it is first
            // entered. EnterTab refreshes it later.
            ShowValues();
        }

        private void ShowValues()
        {
            Protocol Prot = Protocol.Instance;
            AuthorizationSetting Author = AuthorizationSetting.Instance;
            // The caption is left-aligned and padded to 30 characters. For example, "Timer
            // version" becomes 13 letters plus 17 spaces, then ": " and the value, then a newline.
            string Row = "{0,-30}: {1}\n";

            // Only the copies that Protocol and AuthorizationSetting already hold are read.
            // Nothing is sent to the timer here, so the text is as current as the last block read.
            Info.Text = String.Format(Row, "Part number control board", Prot.gInfo.PartNumber)
                + String.Format(Row, "Serial number control board", Prot.gInfo.SerialNumber)
                + String.Format(Row, "Timer version", Prot.gInfo.Version) + "\n"
                + String.Format(Row, "Last user ID", Prot.gUserId.LastUserId)
                + String.Format(Row, "Access date of last user", Prot.gUserId.LastUserDate)
                + String.Format(Row, "Last parameter load ID", Prot.gUserId.LastParameterLoad)
                + String.Format(Row, "Date of last parameter load", Prot.gUserId.LastParameterLoadDate) + "\n"
                + String.Format(Row, "Current user ID", Author.DealerId)
                + String.Format(Row, "Access level", Author.UserLevel);
        }

        public void EnterTab(object sender, EventArgs e)
        {
            // The blocks can change while the page is hidden, so entering the page rebuilds the
            // text.
            ShowValues();
        }

        /// <summary>
        /// The page starts no polling or timer, so leaving it has nothing to undo.
        /// </summary>
        public void LeaveTab(object sender, EventArgs e)
        {
        }
    }
}
