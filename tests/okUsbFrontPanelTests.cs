/*
 * Drives the USB front-panel wrapper against the two boards listed in the run settings. It covers
 * listing and opening boards by serial, and loading a bitstream from a file or from memory. It
 * also covers wire, trigger, pipe, block-pipe and I2C transfers, FPGA reset and PLL settings. Each
 * test follows the same order: Construct, open, then transfer, and each must end with Destruct.
 * Wire-outs and trigger-outs read cached values that only the matching Update call refreshes.
 * Error codes tell three cases apart: an unconstructed object answers Failed, an unopened board
 * answers DeviceNotOpen, and an endpoint of the wrong kind answers InvalidEndpoint.
 */
using System;
using System.IO;
using okFrontPanelDLL;
using Xunit;

// The boards come from OKFP_BOARDS in test.runsettings: 3:1A2B3C4D,4:5E6F7A8B.
public class okUsbFrontPanelTests
{
    /// <summary>
    /// Constructs a panel and asserts that the open succeeded. The caller owns the result and must
    /// Destruct it.
    /// </summary>
    static okUsbFrontPanel Open(string serial)
    {
        okUsbFrontPanel dev = new okUsbFrontPanel();
        dev.Construct();
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.OpenBySerial(serial));
        return dev;
    }

    [Fact]
    public void FindsTheAttachedBoards()
    {
        okUsbFrontPanel dev = new okUsbFrontPanel();
        dev.Construct();
        // The list keeps the order of the run settings: index 0 is the XEM3010 and index 1 is the
        // XEM3005.
        Assert.Equal(2, dev.GetDeviceCount());
        Assert.Equal(ok_BoardModel.ok_brdXEM3010, dev.GetDeviceListModel(0));
        Assert.Equal("1A2B3C4D", dev.GetDeviceListSerial(0));
        Assert.Equal(ok_BoardModel.ok_brdXEM3005, dev.GetDeviceListModel(1));
        Assert.Equal("5E6F7A8B", dev.GetDeviceListSerial(1));
        // An index past the end does not throw. It returns Unknown and an empty serial.
        Assert.Equal(ok_BoardModel.ok_brdUnknown, dev.GetDeviceListModel(2));
        Assert.Equal("", dev.GetDeviceListSerial(2));
        dev.Destruct();
    }

    [Fact]
    public void OpensAndIdentifiesABoard()
    {
        okUsbFrontPanel dev = Open("5E6F7A8B");
        Assert.True(dev.IsOpen());
        Assert.Equal(ok_BoardModel.ok_brdXEM3005, dev.GetBoardModel());
        Assert.Equal("5E6F7A8B", dev.GetSerialNumber());
        Assert.True(dev.GetDeviceMajorVersion() >= 0);
        // The XEM3005 reports high speed and a 16-bit host interface, and its device ID starts
        // empty.
        Assert.True(dev.IsHighSpeed());
        Assert.True(dev.Has16BitHostInterface());
        Assert.Equal("", dev.GetDeviceID());
        dev.SetDeviceID("bench 2");
        Assert.Equal("bench 2", dev.GetDeviceID());

        // An empty serial opens the first listed board. Its device ID is empty because the ID set
        // above belongs to the other board.
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.OpenBySerial(""));
        Assert.Equal("1A2B3C4D", dev.GetSerialNumber());
        Assert.Equal("", dev.GetDeviceID());

        // An unknown serial fails with DeviceNotOpen and also closes the board that was open, as
        // the next assert shows.
        Assert.Equal(ok_ErrorCode.ok_DeviceNotOpen, dev.OpenBySerial("00000000"));
        Assert.False(dev.IsOpen());
        dev.Destruct();
    }

    [Fact]
    public void ConfiguresTheFPGA()
    {
        string file = Path.GetTempFileName();
        okUsbFrontPanel dev = Open(null);
        Assert.True(dev.IsFrontPanel3Supported());
        // The temp file is still empty, so it is refused as an invalid bitstream and the front
        // panel stays disabled.
        Assert.Equal(ok_ErrorCode.ok_InvalidBitstream, dev.ConfigureFPGA(file));
        Assert.False(dev.IsFrontPanelEnabled());
        // These four bytes are accepted as a bitstream, and after loading them the front panel
        // reports as enabled.
        File.WriteAllBytes(file, new byte[] { 0xFF, 0xAA, 0x99, 0x55 });
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.ConfigureFPGA(file));
        Assert.True(dev.IsFrontPanelEnabled());
        // A missing file gives FileError, a different code from InvalidBitstream.
        Assert.Equal(ok_ErrorCode.ok_FileError, dev.ConfigureFPGA(file + ".missing"));
        File.Delete(file);

        // A freshly opened panel starts with the front panel disabled.
        dev = Open(null);
        Assert.False(dev.IsFrontPanelEnabled());
        unsafe
        {
            byte[] bits = { 0xFF, 0xAA, 0x99, 0x55 };
            fixed (byte* p = bits)
            {
                // A length of zero is refused even though the pointer is valid.
                Assert.Equal(ok_ErrorCode.ok_InvalidBitstream, dev.ConfigureFPGAFromMemory(p, 0));
                Assert.Equal(ok_ErrorCode.ok_NoError, dev.ConfigureFPGAFromMemory(p, bits.Length));
            }
        }
        Assert.True(dev.IsFrontPanelEnabled());
        dev.Destruct();
    }

    [Fact]
    public unsafe void UnconstructedOrUnopenedPanelAnswersNotAvailable()
    {
        byte[] data = new byte[4];
        okUsbFrontPanel none = new okUsbFrontPanel();
        // Without Construct, calls fail with Failed rather than DeviceNotOpen. Value getters
        // return 0, an empty string or -1.
        Assert.Equal(0, none.GetDeviceCount());
        Assert.Equal(ok_BoardModel.ok_brdUnknown, none.GetDeviceListModel(0));
        Assert.Equal("", none.GetDeviceListSerial(0));
        Assert.Equal(ok_ErrorCode.ok_Failed, none.OpenBySerial(""));
        Assert.False(none.IsOpen());
        Assert.Equal("", none.GetSerialNumber());
        Assert.Equal("", none.GetDeviceID());
        Assert.Equal(-1, none.GetDeviceMajorVersion());
        Assert.Equal(ok_ErrorCode.ok_Failed, none.ConfigureFPGA("design.bit"));
        Assert.Equal(ok_ErrorCode.ok_Failed, none.ResetFPGA());
        Assert.Equal(ok_ErrorCode.ok_Failed, none.SetWireInValue(0x00, 1, 1));
        Assert.Equal(ok_ErrorCode.ok_Failed, none.ActivateTriggerIn(0x40, 0));
        Assert.False(none.IsTriggered(0x60, 1));
        Assert.Equal(0, none.GetWireOutValue(0x20));
        Assert.Equal(0, none.GetLastTransferLength());
        fixed (byte* p = data)
        {
            // A pipe write with no object reports 0 bytes transferred.
            Assert.Equal(0, none.WriteToPipeIn(0x80, 4, p));
            Assert.Equal(ok_ErrorCode.ok_Failed, none.WriteI2C(0x10, 4, p));
        }
        // With no object this setter does nothing and does not throw.
        none.SetDeviceID("x");
        none.Destruct();

        // Constructed but never opened: operations answer DeviceNotOpen, and getters answer
        // Unknown, an empty string, -1 or false.
        okUsbFrontPanel closed = new okUsbFrontPanel();
        closed.Construct();
        Assert.False(closed.IsOpen());
        Assert.Equal(ok_BoardModel.ok_brdUnknown, closed.GetBoardModel());
        Assert.Equal("", closed.GetSerialNumber());
        Assert.Equal(-1, closed.GetDeviceMinorVersion());
        Assert.False(closed.IsHighSpeed());
        Assert.False(closed.IsFrontPanel3Supported());
        Assert.Equal(ok_ErrorCode.ok_DeviceNotOpen, closed.ConfigureFPGA("design.bit"));
        // After Destruct the panel acts as unconstructed, and a second Destruct is harmless.
        closed.Destruct();
        Assert.Equal(0, closed.GetDeviceCount());
        closed.Destruct();
    }

    [Fact]
    public void WireInsShowOnTheirWireOuts()
    {
        okUsbFrontPanel dev = Open(null);
        // The masks merge the two writes: 0x12 lands in the low byte and 0x3456 & 0xFF00 = 0x3400
        // in the high byte, giving 0x3412.
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.SetWireInValue(0x00, 0x12, 0x00FF));
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.SetWireInValue(0x00, 0x3456, 0xFF00));
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.SetWireInValue(0x05, 0xABCD, 0xFFFF));
        dev.UpdateWireIns();
        // Wire-in 0x00 appears on wire-out 0x20, but it reads 0 until UpdateWireOuts refreshes the
        // cached values.
        Assert.Equal(0, dev.GetWireOutValue(0x20));
        dev.UpdateWireOuts();
        Assert.Equal(0x3412, dev.GetWireOutValue(0x20));
        Assert.Equal(0xABCD, dev.GetWireOutValue(0x25));
        dev.Destruct();
    }

    [Fact]
    public void TriggerInsShowOnceOnTheirTriggerOuts()
    {
        okUsbFrontPanel dev = Open(null);
        // The second argument is a bit number. Bits 0 and 5 on trigger-in 0x41 appear as masks
        // 0x01 and 0x20 on trigger-out 0x61.
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.ActivateTriggerIn(0x41, 0));
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.ActivateTriggerIn(0x41, 5));
        dev.UpdateTriggerOuts();
        Assert.True(dev.IsTriggered(0x61, 0x01));
        Assert.True(dev.IsTriggered(0x61, 0x20));
        Assert.False(dev.IsTriggered(0x61, 0x02));
        // Only the matching trigger-out (0x41 + 0x20) fires, so 0x60 stays clear.
        Assert.False(dev.IsTriggered(0x60, 0x21));
        // A second update clears the flags, so each trigger is reported only once.
        dev.UpdateTriggerOuts();
        Assert.False(dev.IsTriggered(0x61, 0x21));
        dev.Destruct();
    }

    [Fact]
    public unsafe void PipesGiveBackTheirBytes()
    {
        okUsbFrontPanel dev = Open(null);
        dev.EnableAsynchronousTransfers(true);
        dev.SetTimeout(100);
        byte[] sent = { 1, 2, 3, 4, 5 };
        byte[] got = new byte[8];
        fixed (byte* s = sent, g = got)
        {
            // Bytes written to pipe-in 0x80 come back from pipe-out 0xA0, in order.
            Assert.Equal(5, dev.WriteToPipeIn(0x80, 5, s));
            Assert.Equal(5, dev.GetLastTransferLength());
            Assert.Equal(3, dev.ReadFromPipeOut(0xA0, 3, g));
            Assert.Equal(3, dev.GetLastTransferLength());
            // Only 2 bytes remain, so asking for 3 returns the timeout code. Nothing is consumed,
            // because the next read of 2 still gets bytes 4 and 5.
            Assert.Equal((long)ok_ErrorCode.ok_Timeout, dev.ReadFromPipeOut(0xA0, 3, g + 3));
            Assert.Equal(2, dev.ReadFromPipeOut(0xA0, 2, g + 3));
        }
        Assert.Equal(sent, got[..5]);
        dev.Destruct();
    }

    [Fact]
    public unsafe void BlockPipesGiveBackWholeBlocks()
    {
        okUsbFrontPanel dev = Open(null);
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.SetBTPipePollingInterval(4));
        byte[] sent = { 1, 2, 3, 4, 5, 6, 7, 8 };
        byte[] got = new byte[8];
        fixed (byte* s = sent, g = got)
        {
            // A block size of 4 splits the 8 bytes into two whole blocks.
            Assert.Equal(8, dev.WriteToBlockPipeIn(0x81, 4, 8, s));
            Assert.Equal(8, dev.ReadFromBlockPipeOut(0xA1, 4, 8, g));
            // A length of 6 is not a multiple of 4 and is refused. A block size of 0 is refused
            // too.
            Assert.Equal((long)ok_ErrorCode.ok_InvalidBlockSize, dev.WriteToBlockPipeIn(0x81, 4, 6, s));
            Assert.Equal((long)ok_ErrorCode.ok_InvalidBlockSize, dev.ReadFromBlockPipeOut(0xA1, 0, 8, g));
        }
        Assert.Equal(sent, got);
        dev.Destruct();
    }

    [Fact]
    public unsafe void I2CDevicesKeepWhatIsWritten()
    {
        okUsbFrontPanel dev = Open(null);
        byte[] a = { 0x11, 0x22 }, b = { 0x33, 0x44, 0x55 };
        byte[] got = new byte[3];
        fixed (byte* pa = a, pb = b, g = got)
        {
            // Each I2C address keeps its own bytes: 0x10 holds two and 0x50 holds three.
            Assert.Equal(ok_ErrorCode.ok_NoError, dev.WriteI2C(0x10, 2, pa));
            Assert.Equal(ok_ErrorCode.ok_NoError, dev.WriteI2C(0x50, 3, pb));
            Assert.Equal(ok_ErrorCode.ok_NoError, dev.ReadI2C(0x10, 2, g));
            Assert.Equal(a, got[..2]);
            Assert.Equal(ok_ErrorCode.ok_NoError, dev.ReadI2C(0x50, 3, g));
            Assert.Equal(b, got);
            // Reading an address that was never written gives I2CNack.
            Assert.Equal(ok_ErrorCode.ok_I2CNack, dev.ReadI2C(0x20, 1, g));
        }
        dev.Destruct();
    }

    [Fact]
    public unsafe void ResetClearsWiresAndPipes()
    {
        okUsbFrontPanel dev = Open(null);
        byte[] data = { 9 };
        fixed (byte* p = data)
        {
            // A pipe byte and a wire value are loaded first, so that the reset can be seen
            // clearing both.
            dev.WriteToPipeIn(0x80, 1, p);
            dev.SetWireInValue(0x01, 7, 0xFF);
            dev.UpdateWireIns();
            Assert.Equal(ok_ErrorCode.ok_NoError, dev.ResetFPGA());
            dev.UpdateWireOuts();
            // Wire-out 0x21 mirrors wire-in 0x01 and reads 0 after the reset.
            Assert.Equal(0, dev.GetWireOutValue(0x21));
            // The pipe was emptied by the reset, so the read times out.
            Assert.Equal((long)ok_ErrorCode.ok_Timeout, dev.ReadFromPipeOut(0xA0, 1, p));
        }
        dev.Destruct();
    }

    [Fact]
    public unsafe void BoardKeepsPLLSettings()
    {
        okUsbFrontPanel dev = Open(null);
        okPLL22150 plan = okPLLTests.Plan22150();
        okPLL22150 read = new okPLL22150();
        read.Construct();
        // Writing the 22150 plan and reading it back gives the same output frequencies.
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.SetPLL22150Configuration(plan));
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.GetPLL22150Configuration(read));
        Assert.Equal(25.0, read.GetOutputFequency(0), 9);
        Assert.Equal(12.0, read.GetOutputFequency(2), 9);

        okPLL22393 plan2 = okPLLTests.Plan22393();
        okPLL22393 read2 = new okPLL22393();
        read2.Construct();
        // Writing to the EEPROM leaves the active 22393 setting untouched, so PLL0 still reads
        // 0.0.
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.SetEepromPLL22393Configuration(plan2));
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.GetPLL22393Configuration(read2));
        Assert.Equal(0.0, read2.GetPLLFequency(0));
        // Loading the defaults with null makes the EEPROM setting active, giving 300 MHz on PLL0
        // and 50 MHz on output 0.
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.LoadDefaultPLLConfiguration(null));
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.GetPLL22393Configuration(read2));
        Assert.Equal(300.0, read2.GetPLLFequency(0), 9);
        Assert.Equal(50.0, read2.GetOutputFequency(0), 9);
        dev.Destruct();
    }

    [Fact]
    public unsafe void DesignRejectsBadEndpointsAndClosedBoards()
    {
        okUsbFrontPanel dev = Open(null);
        byte[] data = new byte[4];
        okPLL22150 pll = new okPLL22150();
        fixed (byte* p = data)
        {
            // 0x20 is a wire-out address and 0x60 a trigger-out address, so using them as inputs
            // gives InvalidEndpoint.
            Assert.Equal(ok_ErrorCode.ok_InvalidEndpoint, dev.SetWireInValue(0x20, 1, 1));
            Assert.Equal(ok_ErrorCode.ok_InvalidEndpoint, dev.ActivateTriggerIn(0x60, 0));
            // Bit 32 lies outside bits 0 to 31 and gives Failed, not InvalidEndpoint.
            Assert.Equal(ok_ErrorCode.ok_Failed, dev.ActivateTriggerIn(0x40, 32));
            // The pipe directions are swapped here, so both calls are refused.
            Assert.Equal((long)ok_ErrorCode.ok_InvalidEndpoint, dev.WriteToPipeIn(0xA0, 4, p));
            Assert.Equal((long)ok_ErrorCode.ok_InvalidEndpoint, dev.ReadFromPipeOut(0x80, 4, p));
            // I2C address 128 is refused with Failed.
            Assert.Equal(ok_ErrorCode.ok_Failed, dev.WriteI2C(128, 4, p));
            // This PLL was never constructed, so writing it fails.
            Assert.Equal(ok_ErrorCode.ok_Failed, dev.SetPLL22150Configuration(pll));

            // The failed open closes the board, so every later call, even GetLastTransferLength,
            // returns DeviceNotOpen.
            Assert.Equal(ok_ErrorCode.ok_DeviceNotOpen, dev.OpenBySerial("00000000"));
            Assert.Equal(ok_ErrorCode.ok_DeviceNotOpen, dev.SetWireInValue(0x00, 1, 1));
            Assert.Equal(ok_ErrorCode.ok_DeviceNotOpen, dev.ActivateTriggerIn(0x40, 0));
            Assert.Equal((long)ok_ErrorCode.ok_DeviceNotOpen, dev.WriteToPipeIn(0x80, 4, p));
            Assert.Equal((long)ok_ErrorCode.ok_DeviceNotOpen, dev.ReadFromBlockPipeOut(0xA0, 4, 4, p));
            Assert.Equal((long)ok_ErrorCode.ok_DeviceNotOpen, dev.GetLastTransferLength());
            Assert.Equal(ok_ErrorCode.ok_DeviceNotOpen, dev.ReadI2C(0x10, 4, p));
            Assert.Equal(ok_ErrorCode.ok_DeviceNotOpen, dev.ResetFPGA());
            Assert.Equal(ok_ErrorCode.ok_DeviceNotOpen, dev.LoadDefaultPLLConfiguration(null));
        }
        dev.Destruct();
    }
}
