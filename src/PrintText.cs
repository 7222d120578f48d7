/*
 * Prints a text under a heading, page after page, on the printer the user picks. Each page starts
 * with the heading, followed by as many lines of the text as fit.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace testcynotix1
{
    public class PrintText : PrintDocument
    {
        private string[] Lines;
        private string Heading;
        private int NextLine;

        public void Start(string text, string heading)
        {
            Lines = text.Split('\n');
            Heading = heading;

            PrintDialog Dialog = new PrintDialog();
            Dialog.Document = this;
            if (Dialog.ShowDialog() == DialogResult.OK)
                Print();
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            NextLine = 0;
            base.OnBeginPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            using (Font TextFont = new Font("Courier New", 8.25F))
            using (Font HeadFont = new Font("Courier New", 8.25F, FontStyle.Bold))
            {
                float LineHeight = TextFont.GetHeight(e.Graphics);
                float x = e.MarginBounds.Left;
                float y = e.MarginBounds.Top;

                e.Graphics.DrawString(Heading, HeadFont, Brushes.Black, x, y);
                y += 2 * LineHeight;
                while (NextLine < Lines.Length && y + LineHeight <= e.MarginBounds.Bottom)
                {
                    e.Graphics.DrawString(Lines[NextLine++], TextFont, Brushes.Black, x, y);
                    y += LineHeight;
                }
            }
            e.HasMorePages = NextLine < Lines.Length;
        }
    }
}
