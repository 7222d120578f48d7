/*
 * The serial link: the start against the timer's stand-in and against a port where nothing
 * answers, and the refusal of damaged replies.
 */
using System.Collections.Generic;
using System.Reflection;
using testcynotix1;
using Xunit;

[Collection("timer")]
public class LinkTests
{
    /// <summary>
    /// The shared fixture of the "timer" collection. Its Send commands change how the simulated
    /// timer answers.
    /// </summary>
    private readonly TimerStandIn Timer;

    public LinkTests(TimerStandIn timer)
    {
        Timer = timer;
    }

    [Fact]
    public void StartReadsTheTenBlocksOfTheTimer()
    {
        Protocol p = Protocol.Instance;
        // These values come from the user id, product information, data block 6 and error blocks,
        // which the start has already read. The test sends nothing itself.
        Assert.Equal(11, p.gUserId.DeviceType);
        Assert.Equal("DEALER-0042", p.gUserId.LastUserId);
        Assert.Equal("14-03-2026", p.gUserId.LastUserDate);
        Assert.Equal("SERVICE-7", p.gUserId.LastParameterLoad);
        Assert.Equal("PN-4711-03", p.gInfo.PartNumber);
        Assert.Equal("123456", p.gInfo.SerialNumber);
        Assert.Equal("1.05", p.gInfo.Version);
        Assert.Equal(87, p.gDB6.PowerDowns);
        Assert.Equal(0x0011, p.gErrors.StoredError);
        Assert.Equal(3, p.gErrors.TotalFailedCycles);
    }

    [Fact]
    public void StartWithoutTimerSaysNoConnectionAndEndsWithExitCode1()
    {
        // Main is private and static, so it is found through reflection and invoked with the
        // silent port as its only argument.
        MethodInfo main = typeof(FormMain).Assembly.GetType("testcynotix1.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
        int attempts = 0;
        // Counts each CommunicationInProgress event. The test expects three, one per connection
        // attempt.
        Protocol.CommunicationProgressHandler count = delegate { attempts++; };
        object exitCode = null;

        // The running connection is stopped first so that Main starts its own against the port
        // where nothing answers.
        Protocol.Instance.Stop();
        Protocol.Instance.CommunicationInProgress += count;
        try
        {
            // Each message box Main opens is closed at once and its title recorded. Exactly one
            // box is expected before Main returns exit code 1.
            List<string> boxes = TimerStandIn.Answer(() => exitCode = main.Invoke(null, new object[] { new[] { Timer.SilentPort } }),
                box => box.Close());
            Assert.Equal(1, exitCode);
            Assert.Equal(new[] { "Cynotix PC-GINA" }, boxes);
            Assert.Equal(3, attempts);
        }
        finally
        {
            Protocol.Instance.CommunicationInProgress -= count;
            // Reconnects to the fixture so that later tests in the collection find the link
            // working.
            Assert.True(Timer.Start());
        }
    }

    [Fact]
    public void RepliesWithWrongChecksumOrEchoAreRefused()
    {
        Protocol p = Protocol.Instance;
        // Halting the worker leaves the direct GetDataBlock calls as the only traffic, so each
        // reply belongs to the call that asked for it.
        p.HaltCommunication();
        try
        {
            // "fault 1" and "fault 2" make the timer answer with a damaged reply. Each read must
            // fail. After "fault 0" the same read must succeed again.
            Timer.Send("fault 1");
            Assert.False(p.GetDataBlock((int)BlockList.TYPE.USERID));
            Timer.Send("fault 2");
            Assert.False(p.GetDataBlock((int)BlockList.TYPE.USERID));
            Timer.Send("fault 0");
            Assert.True(p.GetDataBlock((int)BlockList.TYPE.USERID));
        }
        finally
        {
            // Repeated in finally so that a failed assertion does not leave the timer sending
            // damaged replies.
            Timer.Send("fault 0");
            p.ResumeCommunication();
        }
    }

    [Fact]
    public void UpdatesAndHeartbeatsGoOnAfterADelayThatIsNoMultipleOfTen()
    {
        Protocol p = Protocol.Instance;
        bool failed = false;
        Protocol.CommunicationFailHandler fail = delegate { failed = true; };
        p.HaltCommunication();
        p.EraseAutomatedList();
        p.AddToAutomatedList((byte)BlockList.TYPE.PDDYNAMIC);
        // A delay of 15 is used because it is not a multiple of ten. The update loop must still
        // run and not stall.
        p.StartAutoUpdate(15);
        p.CommunicationFailed += fail;
        try
        {
            // In the data sent, 0x0021 is 33 and 0x002c is 44, the revolution counts the two waits
            // look for. Seeing both proves the block is read again and again.
            Timer.Send("set 105 000003e8002100094081");
            Assert.True(TimerStandIn.Until(() => p.gPDDynamic.RemainingRevolutionCount == 33, 3000));
            Timer.Send("set 105 000003e8002c00094081");
            Assert.True(TimerStandIn.Until(() => p.gPDDynamic.RemainingRevolutionCount == 44, 3000));

            // Back on the heartbeat, a timer that stops answering must raise CommunicationFailed
            // within 8 seconds.
            p.ResumeCommunication();
            Timer.Send("silent 1");
            Assert.True(TimerStandIn.Until(() => failed, 8000));
        }
        finally
        {
            Timer.Send("silent 0");
            p.CommunicationFailed -= fail;
            p.ResumeCommunication();
        }
    }
}

public class ComBlockParaTests
{
    [Fact]
    public void ValuesKeepTheirLimitsAndStepsThroughTheFloatFormat()
    {
        ComBlockPara para = new ComBlockPara();
        // Every step of 0.2 from 0.2 to 4.0 must come back unchanged, as must every step of 0.1
        // from 0.1 to 1.0.
        for (int tenths = 2; tenths <= 40; tenths += 2)
        {
            para.Delivery = tenths / 10f;
            Assert.Equal(tenths / 10f, para.Delivery);
        }
        for (int tenths = 1; tenths <= 10; tenths++)
        {
            para.RevolutionDelivery = tenths / 10f;
            Assert.Equal(tenths / 10f, para.RevolutionDelivery);
        }

        // 1.5 is not a step and comes back as 1.4. Values below or above the range come back as
        // the nearest limit.
        para.Delivery = 1.5f;
        Assert.Equal(1.4f, para.Delivery);
        para.Delivery = 0.1f;
        Assert.Equal(0.2f, para.Delivery);
        para.Delivery = 9f;
        Assert.Equal(4.0f, para.Delivery);
        para.RevolutionDelivery = 0.05f;
        Assert.Equal(0.1f, para.RevolutionDelivery);
        para.RevolutionDelivery = 3f;
        Assert.Equal(1.0f, para.RevolutionDelivery);

        para.Period = 0;
        Assert.Equal(1, para.Period);
        para.Period = 5000;
        Assert.Equal(1092, para.Period);
        para.MREpercentage = 5;
        Assert.Equal(10, para.MREpercentage);
        para.NumberOfAttempts = 300;
        Assert.Equal(20, para.NumberOfAttempts);

        para.FunctionPedalInputInverted = true;
        para.EnableHammerOutput = true;
        para.EnableHammerOutput = false;
        // Clearing the hammer flag must leave the pedal flag set, so the two flags are stored
        // independently.
        Assert.True(para.FunctionPedalInputInverted);
    }
}
