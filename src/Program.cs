/*
 * The start of the program. It takes the serial port name as its first argument (COM1 when none
 * is given), loads the user and authorisation settings and connects to the timer. Only when the
 * timer answers does it run the main window; afterwards it stops the link and stores the user
 * settings. Without a connection it says so and ends with exit code 1.
 */
using System;
using System.Windows.Forms;

namespace testcynotix1
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string PortName = (args.Length > 0) ? args[0] : "COM1";
            bool Connected;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            UserSetting.Instance.LoadSetting();
            AuthorizationSetting.Instance.LoadSetting();

            // Protocol raises this without a null check before every sync attempt and block read.
            Protocol.Instance.CommunicationInProgress += new Protocol.CommunicationProgressHandler(ShowProgress);
            try
            {
                Connected = Protocol.Instance.Start(PortName);
            }
            catch (Exception)
            {
                // a port that does not exist or cannot be opened
                Connected = false;
            }

            if (!Connected)
            {
                Protocol.Instance.Stop();
                MyMessageBox.Show("\r\nNo connection with the timer on " + PortName + ", check your cable !", "Cynotix PC-GINA",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return 1;
            }

            Application.Run(new FormMain());

            Protocol.Instance.Stop();
            UserSetting.Instance.StoreSetting();
            return 0;
        }

        private static void ShowProgress()
        {
            Console.Write(".");
        }
    }
}
