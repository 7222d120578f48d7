/*
 * The program's message box, shown in the form of MessageBox.Show.
 */
using System.Windows.Forms;

namespace testcynotix1
{
    public static class MyMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
