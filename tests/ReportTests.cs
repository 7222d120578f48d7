/*
 * The main window's parameter files, session report and About box, the report viewer, and the
 * signed authorisation file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using testcynotix1;
using Xunit;

/// <summary>
/// The "timer" collection gives every test here the same TimerStandIn fixture, so these tests run
/// one after another against one simulator and the one Protocol instance.
/// </summary>
[Collection("timer")]
public class ReportTests
{
    private readonly TimerStandIn Timer;

    public ReportTests(TimerStandIn timer)
    {
        Timer = timer;
    }

    /// <summary>
    /// Runs a job on a new main window, then forgets the window's handler of
    /// Protocol.CommunicationFailed, as the program ends with its only window.
    /// </summary>
    private static void WithMainWindow(Action<FormMain> job)
    {
        FormMain form = new FormMain();
        try
        {
            job(form);
        }
        finally
        {
            // Setting the private event field of Protocol to null drops every handler on
            // CommunicationFailed, so a link failure in a later test does not reach this disposed
            // window; being in finally, it also runs when an assertion inside the job throws.
            typeof(Protocol).GetField("CommunicationFailed", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Protocol.Instance, null);
            form.Dispose();
        }
    }

    /// <summary>Answers a file dialog with a file name, as a user types it.</summary>
    private static Action<Form> Choose(string file, string button)
    {
        return dialog =>
        {
            // The dialog's first ComboBox with DropDown style is taken as its file-name box;
            // setting its Text and pressing the button stands for typing the name.
            TimerStandIn.All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            TimerStandIn.Click(dialog, button);
        };
    }

    [Fact]
    public void SaveParametersWritesWhatTheParametersPageShows()
    {
        string file = Path.Combine(Timer.Dir, "saved.par");
        ParameterSettings saved = new ParameterSettings();
        WithMainWindow(form =>
        {
            TabParameters page = TimerStandIn.All(form).OfType<TabParameters>().Single();
            // The page's first two NumericUpDown boxes are read back at the end as Period and
            // Delivery, so 123 and 3.2 must come out of the file unchanged.
            TimerStandIn.All(page).OfType<NumericUpDown>().First().Value = 123;
            TimerStandIn.All(page).OfType<NumericUpDown>().ElementAt(1).Value = 3.2M;
            TimerStandIn.Answer(() => TimerStandIn.Call(form, "saveParametersToolStripMenuItem_Click", null, EventArgs.Empty), Choose(file, "Save"));
        });
        // A new ParameterSettings reads the written file; LoadSetting must report success before
        // its values are compared.
        Assert.True(saved.LoadSetting(file));
        Assert.Equal(123, saved.Period);
        Assert.Equal(3.2f, saved.Delivery);
        // MaxHammerOcTime has no control on the page here, so the saved file must carry the value
        // held in the gGreenPar block.
        Assert.Equal(Protocol.Instance.gGreenPar.MaxHammerOcTime, saved.MaxHammerOcTime);
    }

    [Fact]
    public void LoadParametersFillsTheBlocksAndThePageAndRemembersTheFolder()
    {
        string file = Path.Combine(Timer.Dir, "load.par");
        // Every field gets its own value, so a value loaded into the wrong field shows up in the
        // checks below.
        ParameterSettings settings = new ParameterSettings { Period = 33, Delivery = 2.2f, EnableHammerOutput = true, RevolutionDelivery = 0.7f,
            MREpercentage = 40, NumberOfAttempts = 7, MaxPumpOcTime = 600, MaxHammerOcTime = 700, MaxLampOcTime = 800, UsedPowerDownDataBlock = 3 };
        Assert.True(settings.StoreSetting(file));
        // The test changes ParametersPath, which UserSetting keeps in its own file, so that file's
        // text is saved here and put back once the window job ends.
        string userFile = (string)TimerStandIn.Field(UserSetting.Instance, "FileNameAndPath");
        string userBefore = File.Exists(userFile) ? File.ReadAllText(userFile) : null;

        WithMainWindow(form =>
        {
            TimerStandIn.Answer(() => TimerStandIn.Call(form, "loadParametersToolStripMenuItem_Click", null, EventArgs.Empty), Choose(file, "Open"));
            // The loaded file fills two blocks: Period and RevolutionDelivery go to gParameter,
            // UsedPowerDownDataBlock to gGreenPar.
            Assert.Equal(33, Protocol.Instance.gParameter.Period);
            Assert.Equal(0.7f, Protocol.Instance.gParameter.RevolutionDelivery);
            Assert.Equal(3, Protocol.Instance.gGreenPar.UsedPowerDownDataBlock);
            TabParameters page = TimerStandIn.All(form).OfType<TabParameters>().Single();
            Assert.Equal(33, TimerStandIn.All(page).OfType<NumericUpDown>().First().Value);

            // the folder is kept through a restart, and the dialog opens there
            UserSetting.Instance.StoreSetting();
            // Storing, clearing ParametersPath in memory and loading again acts as a restart: the
            // folder must come back from the user settings file.
            UserSetting.Instance.ParametersPath = "";
            UserSetting.Instance.LoadSetting();
            Assert.Equal(Timer.Dir, UserSetting.Instance.ParametersPath);
            // Cancelling is enough here, because the dialog's InitialDirectory is read after the
            // dialog closes.
            TimerStandIn.Answer(() => TimerStandIn.Call(form, "loadParametersToolStripMenuItem_Click", null, EventArgs.Empty), d => TimerStandIn.Click(d, "Cancel"));
            Assert.Equal(Timer.Dir, ((FileDialog)TimerStandIn.Field(form, "openFileDialog1")).InitialDirectory);
        });
        // If the user settings file did not exist before the test, the file the test created is
        // removed.
        if (userBefore == null)
            File.Delete(userFile);
        else
            File.WriteAllText(userFile, userBefore);
    }

    [Fact]
    public void LoadingAFileThatIsNoParameterFileWarnsAndKeepsTheBlocks()
    {
        string file = Path.Combine(Timer.Dir, "report.par");
        // The file is well-formed XML with another root element, so loading it must fail as a
        // parameter file.
        File.WriteAllText(file, "<ViewReportData />");
        int period = Protocol.Instance.gParameter.Period;
        List<string> boxes = null;
        // Two answers are given: the open dialog first, then the message box, which is closed; the
        // captions come back in order, so the last must be the warning.
        WithMainWindow(form => boxes = TimerStandIn.Answer(() => TimerStandIn.Call(form, "loadParametersToolStripMenuItem_Click", null, EventArgs.Empty),
            Choose(file, "Open"), box => box.Close()));
        Assert.Equal("Warning", boxes.Last());
        Assert.Equal(period, Protocol.Instance.gParameter.Period);
    }

    [Fact]
    public void AboutShowsTheNameAndVersion()
    {
        // The texts of all controls in the About window are joined with "|", so one Contains check
        // finds the name and version in whichever label holds them.
        string shown = "";
        WithMainWindow(form => TimerStandIn.Answer(() => TimerStandIn.Call(form, "aboutToolStripMenuItem_Click", null, EventArgs.Empty),
            about => { shown = string.Join("|", TimerStandIn.All(about).Select(c => c.Text)); about.Close(); }));
        Assert.Contains("Cynotix PC-GINA v" + typeof(FormMain).Assembly.GetName().Version, shown);
    }

    [Fact]
    public void MainWindowReportsTheSessionAndClosesOnceWhenTheTimerFallsSilent()
    {
        // A fresh ViewReportData gives the current report path; the test waits until a new
        // instance gives a different path, which means the shown window has begun a report.
        string before = new ViewReportData().TotalPathAndName;
        string path = null;
        ViewReportData report = new ViewReportData();
        // These UserSetting values must appear in the report header.
        UserSetting.Instance.Mechanic = "J. Smith";
        UserSetting.Instance.MachineNumber = "XK-12";
        List<string> boxes = null;
        WithMainWindow(form =>
        {
            form.Show();
            Assert.True(TimerStandIn.Until(() => (path = new ViewReportData().TotalPathAndName) != before, 5000));
            Assert.True(SigningXml.VerifyXmlFile(path, report.XmlKey));
            // While the session runs, loading with true fails and loading with false succeeds;
            // after the window closes, loading with true must succeed.
            Assert.False(report.LoadReportFromFile(path, true));
            Assert.True(report.LoadReportFromFile(path, false));
            Assert.Equal("J. Smith", report.Header.Mechanic);
            Assert.Equal("XK-12", report.Header.MachineLicenseNumber);
            Assert.Equal("PN-4711-03", report.Header.PartNumberControlPcb);
            Assert.Equal(Protocol.Instance.gParameter.Period, report.StartData.Period);

            boxes = TimerStandIn.Answer(() =>
            {
                // "silent 1" stops the simulator's answers; within 20 seconds the window must show
                // a message box and dispose itself. The answer sends "silent 0" first, so the
                // simulator answers again for later tests that share the fixture.
                Timer.Send("silent 1");
                Assert.True(TimerStandIn.Until(() => form.IsDisposed, 20000));
            }, box => { Timer.Send("silent 0"); box.Close(); });
        });

        // Only one box is answered, and its caption is the program's name, so the window closed
        // once.
        Assert.Equal(new[] { "Cynotix PC-GINA" }, boxes);
        Assert.True(SigningXml.VerifyXmlFile(path, report.XmlKey));
        Assert.True(report.LoadReportFromFile(path, true));
        // After the close the report carries end data with a StartStopDate set and still passes
        // the signature check.
        Assert.NotEqual("", report.EndData.StartStopDate);
        File.Delete(path);
    }

    [Fact]
    public void ViewerShowsEditsPrintsAndClosesReports()
    {
        ViewReportData report = new ViewReportData();
        report.CreateReportFileName();
        string startOnly = report.TotalPathAndName;
        // A second name is made from the first, e.g. "x.xml" becomes "x_end.xml"; it is stored
        // with true, the first with false, so the viewer shows a report with and without its end
        // part.
        string full = startOnly.Replace(".xml", "_end.xml");
        report.Header.Mechanic = "A. Viewer";
        report.EndData = new ViewReportOpsData();
        Assert.True(report.StoreReportFile(startOnly, false));
        Assert.True(report.StoreReportFile(full, true));
        string pdfs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");
        // The count of files in Personal/PDF before printing lets the test notice the new file.
        int printed = Directory.Exists(pdfs) ? Directory.GetFiles(pdfs).Length : 0;

        FormViewReport viewer = new FormViewReport(false);
        viewer.Show();
        TreeView tree = TimerStandIn.All(viewer).OfType<TreeView>().Single();
        RichTextBox box = TimerStandIn.All(viewer).OfType<RichTextBox>().Single();
        // The tree is walked from its first root node along the path split on '/', skipping empty
        // parts from a leading slash, e.g. "/tmp/a.xml" gives "tmp" then "a.xml"; each node is
        // expanded so its children can be found, then the click handler runs and the text box
        // contents are returned.
        Func<string, string> click = file =>
        {
            TreeNode node = tree.Nodes[0];
            node.Expand();
            foreach (string part in file.Split('/').Where(p => p != ""))
            {
                node = node.Nodes.Cast<TreeNode>().First(n => n.Text == part);
                node.Expand();
            }
            TimerStandIn.Call(viewer, "treeView1_NodeMouseClick", tree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
            return box.Text;
        };
        try
        {
            Assert.Contains("Situation at start", click(startOnly));
            Assert.DoesNotContain("Situation at end", box.Text);
            Assert.Contains("A. Viewer", click(full));
            Assert.Contains("Situation at end", box.Text);

            TimerStandIn.Answer(() => TimerStandIn.Call(viewer, "editToolStripMenuItem_Click", null, EventArgs.Empty), edit =>
            {
                // Only PumpSerialNumber is changed; the shown text must then hold the new number
                // and still show the end part.
                TimerStandIn.All(edit).OfType<TextBox>().Single(t => t.Name == "PumpSerialNumber").Text = "PS-4455";
                TimerStandIn.Click(edit, "OK");
            });
            Assert.Contains("PS-4455", box.Text);
            Assert.Contains("Situation at end", box.Text);

            TimerStandIn.Answer(() => TimerStandIn.Call(viewer, "printReportToolStripMenuItem_Click", null, EventArgs.Empty), print => TimerStandIn.Click(print, "OK"));
            Assert.True(TimerStandIn.Until(() => Directory.Exists(pdfs) && Directory.GetFiles(pdfs).Length > printed, 60000));
            string pdf = Directory.GetFiles(pdfs).OrderBy(File.GetLastWriteTime).Last();
            // The newest file is checked until it is not empty and contains "%%EOF", the marker
            // that ends a PDF file.
            Assert.True(TimerStandIn.Until(() => new FileInfo(pdf).Length > 0 && File.ReadAllText(pdf).Contains("%%EOF"), 10000));
            // With "-" as the output name, pdftotext writes the text to standard output, with a
            // form feed between pages.
            Process text = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            string heading = "<" + Path.GetFileName(full) + ">";
            string pages = text.StandardOutput.ReadToEnd();
            // Each page that is not blank must carry the report's file name in angle brackets
            // exactly once, and there must be more than one page.
            Assert.Equal(pages.Split('\f').Count(page => page.Trim() != ""), Regex.Matches(pages, Regex.Escape(heading)).Count);
            Assert.Contains("Situation at end", pages);
            Assert.True(pages.Split('\f').Count(page => page.Trim() != "") > 1);

            // Changing a name in the signed file breaks its signature, so the viewer must show the
            // failure message instead of the report.
            File.WriteAllText(startOnly, File.ReadAllText(startOnly).Replace("A. Viewer", "B. Viewer"));
            Assert.Contains("Failed to load file: " + Path.GetFileName(startOnly) + " !", click(startOnly));

            ((ToolStripMenuItem)TimerStandIn.Field(viewer, "closeToolStripMenuItem")).PerformClick();
            Assert.True(viewer.IsDisposed);
        }
        finally
        {
            // Both report files are removed even when an assertion fails.
            File.Delete(startOnly);
            File.Delete(full);
        }
    }

    [Fact]
    public void AuthorisationIsKeptThroughItsSignedFileAndAChangedFileIsNotTaken()
    {
        AuthorizationSetting author = AuthorizationSetting.Instance;
        string file = (string)TimerStandIn.Field(author, "FileNameAndPath");
        try
        {
            author.DealerId = "dealer@example.com";
            author.UserLevel = 2;
            // The values are stored, changed in memory and loaded again, so the checks prove they
            // came from the file.
            author.StoreSetting();
            author.DealerId = "someone else";
            author.UserLevel = 0;
            author.LoadSetting();
            Assert.Equal("dealer@example.com", author.DealerId);
            Assert.Equal(2, author.UserLevel);

            // Editing UserLevel in the file breaks its signature, so LoadSetting must not take the
            // edited value and UserLevel keeps the 0 set in memory.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<UserLevel>2<", "<UserLevel>1<"));
            author.UserLevel = 0;
            author.LoadSetting();
            Assert.Equal(0, author.UserLevel);
        }
        finally
        {
            // Deleting the file and clearing the singleton lets later tests start without any
            // authorisation.
            File.Delete(file);
            author.DealerId = null;
            author.UserLevel = 0;
        }
    }
}
