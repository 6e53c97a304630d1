using System;
using System.IO;
using okFrontPanelDLL;
using Xunit;

// The boards come from OKFP_BOARDS in test.runsettings: 3:1A2B3C4D,4:5E6F7A8B.
public class okUsbFrontPanelTests
{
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
        Assert.Equal(2, dev.GetDeviceCount());
        Assert.Equal(ok_BoardModel.ok_brdXEM3010, dev.GetDeviceListModel(0));
        Assert.Equal("1A2B3C4D", dev.GetDeviceListSerial(0));
        Assert.Equal(ok_BoardModel.ok_brdXEM3005, dev.GetDeviceListModel(1));
        Assert.Equal("5E6F7A8B", dev.GetDeviceListSerial(1));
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
        Assert.True(dev.IsHighSpeed());
        Assert.True(dev.Has16BitHostInterface());
        Assert.Equal("", dev.GetDeviceID());
        dev.SetDeviceID("bench 2");
        Assert.Equal("bench 2", dev.GetDeviceID());

        Assert.Equal(ok_ErrorCode.ok_NoError, dev.OpenBySerial(""));
        Assert.Equal("1A2B3C4D", dev.GetSerialNumber());
        Assert.Equal("", dev.GetDeviceID());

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
        Assert.Equal(ok_ErrorCode.ok_InvalidBitstream, dev.ConfigureFPGA(file));
        Assert.False(dev.IsFrontPanelEnabled());
        File.WriteAllBytes(file, new byte[] { 0xFF, 0xAA, 0x99, 0x55 });
        Assert.Equal(ok_ErrorCode.ok_NoError, dev.ConfigureFPGA(file));
        Assert.True(dev.IsFrontPanelEnabled());
        Assert.Equal(ok_ErrorCode.ok_FileError, dev.ConfigureFPGA(file + ".missing"));
        File.Delete(file);

        dev = Open(null);
        Assert.False(dev.IsFrontPanelEnabled());
        unsafe
        {
            byte[] bits = { 0xFF, 0xAA, 0x99, 0x55 };
            fixed (byte* p = bits)
            {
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
            Assert.Equal(0, none.WriteToPipeIn(0x80, 4, p));
            Assert.Equal(ok_ErrorCode.ok_Failed, none.WriteI2C(0x10, 4, p));
        }
        none.SetDeviceID("x");
        none.Destruct();

        okUsbFrontPanel closed = new okUsbFrontPanel();
        closed.Construct();
        Assert.False(closed.IsOpen());
        Assert.Equal(ok_BoardModel.ok_brdUnknown, closed.GetBoardModel());
        Assert.Equal("", closed.GetSerialNumber());
        Assert.Equal(-1, closed.GetDeviceMinorVersion());
        Assert.False(closed.IsHighSpeed());
        Assert.False(closed.IsFrontPanel3Supported());
        Assert.Equal(ok_ErrorCode.ok_DeviceNotOpen, closed.ConfigureFPGA("design.bit"));
        closed.Destruct();
        Assert.Equal(0, closed.GetDeviceCount());
        closed.Destruct();
    }
}
