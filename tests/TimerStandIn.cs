/*
 * Test fixture: the timer's stand-in (stubs/timer_sim.py on a socat pty pair) and a second pty
 * pair where nothing answers, with Protocol started against the stand-in as the program starts
 * it. Helpers steer the simulator, read its EEPROM and answer the modal windows the program opens.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using testcynotix1;
using Xunit;

[CollectionDefinition("timer")]
public class TimerCollection : ICollectionFixture<TimerStandIn>
{
}

public sealed class TimerStandIn : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "timer-" + Guid.NewGuid().ToString("N"));
    public string Port { get { return Path.Combine(Dir, "pc"); } }
    public string SilentPort { get { return Path.Combine(Dir, "silent"); } }
    private readonly List<Process> Processes = new List<Process>();

    public TimerStandIn()
    {
        string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
        Directory.CreateDirectory(Dir);
        Run("socat", string.Format("pty,raw,echo=0,link={0}/timer pty,raw,echo=0,link={1}", Dir, Port));
        Run("socat", string.Format("pty,raw,echo=0,link={0}/nobody pty,raw,echo=0,link={1}", Dir, SilentPort));
        Until(() => File.Exists(Port) && File.Exists(SilentPort), 5000);
        Run("python3", string.Format("{0}/timer_sim.py {1}/timer {1}", stubs, Dir));
        Until(() => File.Exists(Path.Combine(Dir, "control")), 5000);
        Protocol.Instance.CommunicationInProgress += delegate { };
        if (!Start())
            throw new InvalidOperationException("the stand-in did not answer");
    }

    /// <summary>
    /// Starts Protocol against the stand-in and lets its worker begin, as a user's first click
    /// comes later: the worker clears requests made before it runs.
    /// </summary>
    public bool Start()
    {
        bool started = Protocol.Instance.Start(Port);
        Thread.Sleep(1000);
        return started;
    }

    private void Run(string file, string args)
    {
        Processes.Add(Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }));
    }

    /// <summary>A line for the simulator: "set ID HEX", "silent 0|1" or "fault 0|1|2".</summary>
    public void Send(string line)
    {
        using (FileStream fifo = new FileStream(Path.Combine(Dir, "control"), FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(line + "\n");
            fifo.Write(bytes, 0, bytes.Length);
        }
        Thread.Sleep(300);
    }

    /// <summary>The block ID as the simulator last committed it to its EEPROM, in hex.</summary>
    public string Eeprom(int id)
    {
        return File.ReadAllLines(Path.Combine(Dir, "eeprom")).First(l => l.StartsWith(id + " ")).Split(' ')[1];
    }

    /// <summary>Pumps window messages until the condition holds; false after timeoutMs.</summary>
    public static bool Until(Func<bool> condition, int timeoutMs)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.ElapsedMilliseconds > timeoutMs)
                return false;
            Application.DoEvents();
            Thread.Sleep(50);
        }
        return true;
    }

    /// <summary>
    /// Runs open, which shows modal windows, and answers each new window in turn as a user
    /// would; returns the captions of the windows answered.
    /// </summary>
    public static List<string> Answer(Action open, params Action<Form>[] answers)
    {
        List<string> captions = new List<string>();
        HashSet<Form> known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
        timer.Tick += delegate
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (known.Contains(form) || !form.Visible || captions.Count == answers.Length)
                    continue;
                known.Add(form);
                captions.Add(form.Text);
                answers[captions.Count - 1](form);
            }
        };
        timer.Start();
        try
        {
            open();
        }
        finally
        {
            timer.Dispose();
        }
        return captions;
    }

    public static IEnumerable<Control> All(Control parent)
    {
        foreach (Control child in parent.Controls)
        {
            yield return child;
            foreach (Control grandChild in All(child))
                yield return grandChild;
        }
    }

    public static void Click(Control form, string button)
    {
        All(form).OfType<Button>().First(b => b.Text == button).PerformClick();
    }

    /// <summary>Calls a private handler or method of the program, as its menu or control would.</summary>
    public static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
    }

    public static object Field(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    public void Dispose()
    {
        Protocol.Instance.Stop();
        foreach (Process process in Processes)
            process.Kill();
    }
}
