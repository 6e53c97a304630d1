/*
 * Builds one fixed clock plan for each PLL type and checks the frequencies derived from it. It
 * also checks that bad indexes and values are rejected, that settings round-trip through the
 * programming-info string, and what objects answer when they hold no underlying object. Plan22150
 * and Plan22393 are shared with the board tests, which write them to a device. A PLL is usable
 * only between Construct and Destruct. Outside that span every getter returns a fixed sentinel and
 * every setter does nothing.
 */
using System;
using okFrontPanelDLL;
using Xunit;

public class okPLLTests
{
    // Reference 48 MHz, VCO 48 * 25 / 6 = 200 MHz; divider 1 (VCO / 8) = 25, divider 2 on the reference.
    internal static okPLL22150 Plan22150()
    {
        okPLL22150 pll = new okPLL22150();
        // Without Construct, every later call answers with the sentinel values that
        // AssertNotAvailable lists.
        pll.Construct();
        // Every frequency in this plan is derived from this 48 MHz reference.
        pll.SetReference(48.0, 0);
        pll.SetCrystalLoad(12.0);
        Assert.True(pll.SetVCOParameters(25, 6));
        // Divider 1 takes the 200 MHz VCO, so Div1ByN on output 0 gives 200 / 8 = 25 MHz.
        pll.SetDiv1(ok_DividerSource.ok_DivSrc_VCO, 8);
        pll.SetDiv2(ok_DividerSource.ok_DivSrc_Ref, 3);
        pll.SetOutputSource(0, ok_ClockSource_22150.ok_ClkSrc22150_Div1ByN);
        // Output 1 passes the reference through unchanged, so it reads 48 MHz.
        pll.SetOutputSource(1, ok_ClockSource_22150.ok_ClkSrc22150_Ref);
        pll.SetOutputSource(2, ok_ClockSource_22150.ok_ClkSrc22150_Div2By4);
        // Output 1 is left disabled on purpose, and the test checks that it reports as disabled.
        pll.SetOutputEnable(0, true);
        pll.SetOutputEnable(2, true);
        return pll;
    }

    // Reference 48 MHz; PLL0 48 * 50 / 8 = 300, PLL1 48 * 25 / 6 = 200, PLL2 disabled.
    internal static okPLL22393 Plan22393()
    {
        okPLL22393 pll = new okPLL22393();
        pll.Construct();
        pll.SetReference(48.0);
        pll.SetCrystalLoad(10.0);
        // PLL0 gives 48 * 50 / 8 = 300 MHz and PLL1 gives 48 * 25 / 6 = 200 MHz.
        Assert.True(pll.SetPLLParameters(0, 50, 8, 1));
        Assert.True(pll.SetPLLParameters(1, 25, 6, 1));
        // The last argument 0 leaves PLL2 disabled, so it reports exactly 0.0 rather than 48 * 10
        // / 1.
        Assert.True(pll.SetPLLParameters(2, 10, 1, 0));
        Assert.True(pll.SetPLLLF(1, 3));
        // Output 0 takes PLL1 through the 180 source and divides it by 4, giving 200 / 4 = 50 MHz.
        Assert.True(pll.SetOutputSource(0, ok_ClockSource_22393.ok_ClkSrc22393_PLL1_180));
        Assert.True(pll.SetOutputDivider(0, 4));
        // Output 1 divides the reference by 2, giving 24 MHz, but stays disabled.
        Assert.True(pll.SetOutputSource(1, ok_ClockSource_22393.ok_ClkSrc22393_Ref));
        Assert.True(pll.SetOutputDivider(1, 2));
        pll.SetOutputEnable(0, true);
        return pll;
    }

    [Fact]
    public void PLL22150PlanGivesItsFrequencies()
    {
        okPLL22150 pll = Plan22150();
        // The last argument compares to 9 decimal places, which absorbs rounding in P / Q
        // arithmetic.
        Assert.Equal(200.0, pll.GetVCOFrequency(), 9);
        Assert.Equal(25.0, pll.GetOutputFequency(0), 9);
        Assert.Equal(48.0, pll.GetOutputFequency(1), 9);
        Assert.Equal(12.0, pll.GetOutputFequency(2), 9);
        Assert.True(pll.IsOutputEnabled(0));
        Assert.False(pll.IsOutputEnabled(1));
        Assert.Equal(ok_DividerSource.ok_DivSrc_VCO, pll.GetDiv1Source());
        Assert.Equal(8, pll.GetDiv1Divider());

        // A Q of 0 is rejected, and the previous P = 25 and Q = 6 are kept.
        Assert.False(pll.SetVCOParameters(10, 0));
        Assert.Equal(25, pll.GetVCOP());
        Assert.Equal(6, pll.GetVCOQ());
        pll.Destruct();
    }

    [Fact]
    public void PLL22393PlanGivesItsFrequencies()
    {
        okPLL22393 pll = Plan22393();
        Assert.Equal(300.0, pll.GetPLLFequency(0), 9);
        Assert.Equal(200.0, pll.GetPLLFequency(1), 9);
        // This is an exact comparison: a disabled PLL reports a plain 0.0.
        Assert.Equal(0.0, pll.GetPLLFequency(2));
        Assert.False(pll.IsPLLEnabled(2));
        Assert.Equal(50.0, pll.GetOutputFequency(0), 9);
        Assert.Equal(24.0, pll.GetOutputFequency(1), 9);
        Assert.Equal(ok_ClockSource_22393.ok_ClkSrc22393_PLL1_180, pll.GetOutputSource(0));
        pll.Destruct();
    }

    [Fact]
    public void PLL22393RejectsBadIndexesAndValues()
    {
        okPLL22393 pll = Plan22393();
        // The programming info is captured as a snapshot, so the final assert can prove that no
        // rejected call changed any setting.
        string before = pll.GetProgrammingInfo();
        // PLL index 3 is out of range (0 to 2 are used) and a P of 0 is invalid. Index -1, output
        // index 6, divider 0 and raw source value 1 are all refused the same way.
        Assert.False(pll.SetPLLParameters(3, 10, 1, 1));
        Assert.False(pll.SetPLLParameters(0, 0, 8, 1));
        Assert.False(pll.SetPLLLF(-1, 2));
        Assert.False(pll.SetOutputDivider(6, 2));
        Assert.False(pll.SetOutputDivider(0, 0));
        Assert.False(pll.SetOutputSource(0, (ok_ClockSource_22393)1));
        Assert.Equal(before, pll.GetProgrammingInfo());
        pll.Destruct();
    }

    [Fact]
    public void PLL22150ProgrammingInfoRoundTrips()
    {
        okPLL22150 first = Plan22150();
        okPLL22150 second = new okPLL22150();
        second.Construct();
        // Copying the whole configuration through its string must give an identical string and the
        // same output frequencies.
        second.InitFromProgrammingInfo(first.GetProgrammingInfo());
        Assert.Equal(first.GetProgrammingInfo(), second.GetProgrammingInfo());
        Assert.Equal(25.0, second.GetOutputFequency(0), 9);
        Assert.Equal(12.0, second.GetOutputFequency(2), 9);

        // A string that cannot be parsed is ignored, so the settings copied earlier survive.
        second.InitFromProgrammingInfo("not a setting");
        Assert.Equal(first.GetProgrammingInfo(), second.GetProgrammingInfo());
        first.Destruct();
        second.Destruct();
    }

    [Fact]
    public void PLL22393ProgrammingInfoRoundTrips()
    {
        okPLL22393 first = Plan22393();
        okPLL22393 second = new okPLL22393();
        second.Construct();
        second.InitFromProgrammingInfo(first.GetProgrammingInfo());
        Assert.Equal(first.GetProgrammingInfo(), second.GetProgrammingInfo());
        Assert.Equal(50.0, second.GetOutputFequency(0), 9);
        Assert.False(second.IsPLLEnabled(2));
        first.Destruct();
        second.Destruct();
    }

    /// <summary>
    /// Lists the not-available answers: -999.999 for frequencies, -1 for integer getters, and false
    /// for setters and enable flags. Source getters give the Ref member and programming info gives
    /// an empty string. The pointer conversion gives null, which is why the method is unsafe.
    /// </summary>
    static unsafe void AssertNotAvailable(okPLL22150 a, okPLL22393 b)
    {
        Assert.Equal(-999.999, a.GetReference());
        Assert.Equal(-999.999, a.GetVCOFrequency());
        Assert.Equal(-999.999, a.GetOutputFequency(0));
        Assert.Equal(-1, a.GetVCOP());
        Assert.Equal(-1, a.GetDiv2Divider());
        Assert.False(a.SetVCOParameters(2, 1));
        Assert.False(a.IsOutputEnabled(0));
        Assert.Equal(ok_DividerSource.ok_DivSrc_Ref, a.GetDiv1Source());
        Assert.Equal(ok_ClockSource_22150.ok_ClkSrc22150_Ref, a.GetOutputSource(0));
        Assert.Equal("", a.GetProgrammingInfo());
        Assert.True((void*)a == null);

        Assert.Equal(-999.999, b.GetReference());
        Assert.Equal(-999.999, b.GetPLLFequency(0));
        Assert.Equal(-999.999, b.GetOutputFequency(0));
        Assert.Equal(-1, b.GetPLLP(0));
        Assert.Equal(-1, b.GetOutputDivider(0));
        Assert.False(b.SetPLLParameters(0, 2, 1, 1));
        Assert.False(b.IsPLLEnabled(0));
        Assert.Equal(ok_ClockSource_22393.ok_ClkSrc22393_Ref, b.GetOutputSource(0));
        Assert.Equal("", b.GetProgrammingInfo());
        Assert.True((void*)b == null);
    }

    [Fact]
    public void PLLsWithoutNativeObjectAnswerNotAvailable()
    {
        // These objects are never constructed, so the setter and the init call below must do
        // nothing and must not throw.
        okPLL22150 a = new okPLL22150();
        okPLL22393 b = new okPLL22393();
        a.SetReference(10.0, 0);
        b.InitFromProgrammingInfo("22393");
        AssertNotAvailable(a, b);

        // Destruct is called twice on each object, and the second call must be harmless. After
        // that the object behaves exactly like one that was never constructed.
        a = Plan22150();
        b = Plan22393();
        a.Destruct();
        b.Destruct();
        a.Destruct();
        b.Destruct();
        AssertNotAvailable(a, b);
    }
}
