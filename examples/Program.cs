/*
 * Opens a board, configures its FPGA from the optional first argument, then exercises wire,
 * trigger and pipe transfers and a PLL setup, printing each call's result. The device object needs
 * Construct before any call and Destruct on every exit, including the early return when no board
 * is listed.
 */
using System;
using okFrontPanelDLL;

// Shows the library's main uses on the first attached board; the argument is the bitfile.
public class Program
{
    public static unsafe void Main(string[] args)
    {
        okDLL.GetVersion(out String date, out String time);
        Console.WriteLine("Library version: " + date + " " + time);

        okUsbFrontPanel dev = new okUsbFrontPanel();
        dev.Construct();
        int count = dev.GetDeviceCount();
        Console.WriteLine("Boards attached: " + count);
        for (int i = 0; i < count; i++)
            Console.WriteLine("  " + i + ": " + dev.GetDeviceListModel(i) + " " + dev.GetDeviceListSerial(i));
        if (count == 0)
        {
            Console.WriteLine("No board attached.");
            dev.Destruct();
            return;
        }

        Console.WriteLine("OpenBySerial: " + dev.OpenBySerial(""));
        Console.WriteLine("Board: " + dev.GetBoardModel() + ", serial " + dev.GetSerialNumber());
        Console.WriteLine("ConfigureFPGA: " + dev.ConfigureFPGA(args.Length > 0 ? args[0] : ""));

        // The 0xFFFF mask stages all 16 bits of 0x1234; UpdateWireIns sends them, and
        // UpdateWireOuts must run before GetWireOutValue reads a fresh value.
        dev.SetWireInValue(0x00, 0x1234, 0xFFFF);
        dev.UpdateWireIns();
        dev.UpdateWireOuts();
        Console.WriteLine("Wire-in 0x00 sent 0x1234, wire-out 0x20 reads 0x" + dev.GetWireOutValue(0x20).ToString("X4"));

        dev.ActivateTriggerIn(0x40, 0);
        dev.UpdateTriggerOuts();
        // The 0x01 mask tests bit 0 of the trigger-out state latched by UpdateTriggerOuts.
        Console.WriteLine("Trigger-out 0x60 saw trigger-in 0x40 bit 0: " + dev.IsTriggered(0x60, 0x01));

        byte[] sent = { 0x01, 0x02, 0x03, 0x04 };
        byte[] got = new byte[4];
        // Pinning keeps both pointers valid while the pipe calls use them, and the array lengths
        // (4) bound each transfer.
        fixed (byte* s = sent, g = got)
        {
            Console.WriteLine("Pipe 0x80 wrote " + dev.WriteToPipeIn(0x80, sent.Length, s) + " bytes: " + BitConverter.ToString(sent));
            Console.WriteLine("Pipe 0xA0 read " + dev.ReadFromPipeOut(0xA0, got.Length, g) + " bytes: " + BitConverter.ToString(got));
        }

        okPLL22393 pll = new okPLL22393();
        pll.Construct();
        pll.SetReference(48.0);
        pll.SetPLLParameters(0, 400, 48, 1);
        pll.SetOutputSource(0, ok_ClockSource_22393.ok_ClkSrc22393_PLL0_0);
        pll.SetOutputDivider(0, 4);
        pll.SetOutputEnable(0, true);
        // With a 48 MHz reference, p 400 and q 48, PLL0 runs at 48 × 400 / 48 = 400 MHz, and
        // divider 4 gives 100 MHz.
        Console.WriteLine("PLL22393 output 0: " + pll.GetOutputFequency(0) + " MHz");
        Console.WriteLine("SetPLL22393Configuration: " + dev.SetPLL22393Configuration(pll));

        pll.Destruct();
        dev.Destruct();
    }
}
