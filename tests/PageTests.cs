/*
 * The four tab pages against the timer's stand-in: what each shows, the parameter write and the
 * automatic updates while a page is shown.
 */
using System.Linq;
using System.Windows.Forms;
using testcynotix1;
using Xunit;

[Collection("timer")]
public class PageTests
{
    private readonly TimerStandIn Timer;

    public PageTests(TimerStandIn timer)
    {
        Timer = timer;
    }

    /// <summary>
    /// Single throws unless the page has exactly one Label, which holds all of its text.
    /// </summary>
    private static string Shown(Control page)
    {
        return TimerStandIn.All(page).OfType<Label>().Single().Text;
    }

    [Fact]
    public void MainPageShowsTheTimerIdentity()
    {
        TabMain page = new TabMain();
        page.EnterTab(null, null);
        // The part number and last user id must appear in the text built from the blocks read at
        // the start.
        Assert.Contains("PN-4711-03", Shown(page));
        Assert.Contains("DEALER-0042", Shown(page));
        Assert.Contains("02-11-2025", Shown(page));
    }

    [Fact]
    public void ParametersPageWritesBothBlocksAndSaysWhenTheTimerFails()
    {
        TabParameters page = new TabParameters();
        NumericUpDown period = TimerStandIn.All(page).OfType<NumericUpDown>().First();
        // The eighth NumericUpDown is the lamp time: the five parameter controls come first, then
        // the pump and hammer times. The check boxes are not counted.
        NumericUpDown lamp = TimerStandIn.All(page).OfType<NumericUpDown>().ElementAt(7);

        // Setting Value raises ValueChanged, so StoreValues puts 75 into the block without any
        // button press.
        period.Value = 75;
        lamp.Value = 250;
        Assert.Equal(75, Protocol.Instance.gParameter.Period);
        Assert.Equal(new[] { "Cynotix PC-GINA" }, TimerStandIn.Answer(() => TimerStandIn.Click(page, "Write to timer"), box => box.Close()));
        // 0x004b is 75. The period must lead the parameter block in the timer's memory.
        Assert.StartsWith("004b", Timer.Eeprom((int)BlockList.TYPE.PARA));
        // 0x00fa is 250. After the first eight hex digits of the green block comes the lamp time.
        Assert.StartsWith("00fa", Timer.Eeprom((int)BlockList.TYPE.GREENPAR).Substring(8));
        // After the write, the worker must return to the heartbeat.
        Assert.True(TimerStandIn.Until(() => Protocol.Instance.GetWorkerState() == Protocol.WORKERSTATES.HEARTBEAT, 2000));

        Timer.Send("silent 1");
        try
        {
            // With the timer silent the write fails, and the only box shown is titled "Warning".
            Assert.Equal(new[] { "Warning" }, TimerStandIn.Answer(() => TimerStandIn.Click(page, "Write to timer"), box => box.Close()));
        }
        finally
        {
            Timer.Send("silent 0");
        }
    }

    [Fact]
    public void DiagnosisPageFollowsTheTimerAndStopsPollingWhenLeft()
    {
        TabDiagnosis page = new TabDiagnosis();
        page.EnterTab(null, null);
        // 1000 s remaining, 77 revolutions, 9 empty cycles, pending bits 0x4081
        Timer.Send("set 105 000003e8004d00094081");
        Assert.True(TimerStandIn.Until(() => Shown(page).Contains(": 77\n"), 5000));
        // "A" marks a set pending flag and "-" a clear one. The bits in the data sent set pump
        // short circuit and leave low level clear.
        Assert.Contains("Pump short circuit                  A", Shown(page));
        Assert.Contains("Low level                           -", Shown(page));

        page.LeaveTab(null, null);
        Assert.True(TimerStandIn.Until(() => Protocol.Instance.GetWorkerState() == Protocol.WORKERSTATES.HEARTBEAT, 2000));
        Timer.Send("set 105 000003e8005800094081");
        // Only waits 1.5 seconds. If polling were still running, the 88 (0x0058) just sent would
        // replace the 77.
        TimerStandIn.Until(() => false, 1500);
        Assert.Equal(77, Protocol.Instance.gPDDynamic.RemainingRevolutionCount);
    }

    [Fact]
    public void TotalCountersPageFollowsTheTimer()
    {
        TabTotalCounters page = new TabTotalCounters();
        page.EnterTab(null, null);
        try
        {
            Timer.Send("set 109 0002000100040000000100000000002a");
            // The last field of the data sent is 0x002a, which is 42, shown against BADW with the
            // 40-character padding.
            Assert.True(TimerStandIn.Until(() => Shown(page).Contains("BADW                                    : 42"), 5000));
        }
        finally
        {
            // In finally so that the worker is sent back to the heartbeat even when the wait
            // fails.
            page.LeaveTab(null, null);
        }
    }
}
