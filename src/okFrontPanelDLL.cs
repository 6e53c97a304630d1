/*
 * Wraps the native okFrontPanel.dll entry points in managed classes using P/Invoke and unsafe
 * pointers. okDLL exposes only a static version query. okPLL22150 and okPLL22393 each hold one
 * opaque native handle: Construct creates it, every other wrapper forwards it as the first
 * argument, and Destruct releases it. Until Construct runs, or after Destruct, each wrapper skips
 * the native call and returns a fixed sentinel instead. Strings cross the boundary as pinned,
 * zero-terminated SByte buffers of fixed size.
 */
using System;
using System.Runtime.InteropServices;

namespace okFrontPanelDLL
{

/// <summary>
/// Static-only wrapper with no native handle, so it can be called without constructing any PLL
/// object.
/// </summary>
public class okDLL
{
//Get Version Wrapper
    [DllImport("okFrontPanel.dll")] private static extern unsafe void okFrontPanelDLL_GetVersion(SByte* date, SByte* time);

    /// <summary>
    /// Both outputs come from 32-byte buffers that the native call fills; the strings end at the
    /// first zero byte written into each buffer.
    /// </summary>
    public static unsafe void GetVersion(out String date, out String time)
    {
        SByte[] MyDate = new SByte[32];
        SByte[] MyTime = new SByte[32];
        // Both arrays are pinned for the whole call so the garbage collector cannot move them
        // while native code writes through the pointers.
        fixed (SByte* MyDatePtr = &MyDate[0], MyTimePtr = &MyTime[0])
        {
            okFrontPanelDLL_GetVersion(MyDatePtr, MyTimePtr);
            // The String(SByte*) constructor scans for a zero terminator, so it must run inside
            // the fixed block while the pointer is still valid.
            date = new String(MyDatePtr);
            time = new String(MyTimePtr);
        }
    }
}

// PLL22150 Class
public class okPLL22150
{
    /// <summary>
    /// Null means no native object exists; each wrapper tests this before touching native code.
    /// </summary>
    unsafe private void* okPLL22150Handle; //unique handler to class instance
    //Constructor
    unsafe public okPLL22150()
    {
        // A new instance owns no native object, so every call before Construct returns the
        // fallback value.
        okPLL22150Handle = null;
    }

    //PLL22150 Wrapper
    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void* okPLL22150_Construct();

    /// <summary>
    /// Stores whatever handle the native call returns and replaces any earlier handle without
    /// releasing it, so call Destruct before calling Construct again on the same instance.
    /// </summary>
    public unsafe void Construct()
    {
        okPLL22150Handle = okPLL22150_Construct();
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22150_Destruct(void* pll);

    /// <summary>
    /// The class has no finalizer or IDisposable, so the native object is released only when this
    /// method is called explicitly.
    /// </summary>
    public unsafe void Destruct()
    {
        if (okPLL22150Handle != null) //check null
        {
            okPLL22150_Destruct(okPLL22150Handle);
            // Resetting to null makes a second Destruct call do nothing and turns later calls into
            // fallback returns.
            okPLL22150Handle = null; //mark null
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22150_SetCrystalLoad(void* pll, double capload);

    /// <summary>
    /// Setters return nothing, so a call made with no native object is silently ignored.
    /// </summary>
    public unsafe void SetCrystalLoad(double capload)
    {
        if (okPLL22150Handle != null)
        {
            okPLL22150_SetCrystalLoad(okPLL22150Handle, capload);
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22150_SetReference(void* pll, double freq, int extosc);

    public unsafe void SetReference(double freq, int extosc)  //extosc  0,1
    {
        if (okPLL22150Handle != null)
        {
            okPLL22150_SetReference(okPLL22150Handle, freq, extosc);
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe double okPLL22150_GetReference(void* pll);

    /// <summary>
    /// With no native object this returns -999.999, the same sentinel that every double getter in
    /// both classes uses.
    /// </summary>
    public unsafe double GetReference()
    {
        if (okPLL22150Handle != null)
        {
            return okPLL22150_GetReference(okPLL22150Handle);
        }
        else
        {
            return -999.999; //DO NOT Modify Constant!
        }

    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22150_SetVCOParameters(void* pll, int p, int q);

    /// <summary>
    /// The native int result maps to true when nonzero; false is also returned when there is no
    /// native object, so the two cases look the same to the caller.
    /// </summary>
    public unsafe bool SetVCOParameters(int p, int q)
    {
        if (okPLL22150Handle != null)
        {
            if (okPLL22150_SetVCOParameters(okPLL22150Handle, p, q) != 0)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22150_GetVCOP(void* pll);

    /// <summary>
    /// With no native object this returns -1, the sentinel shared by the int getters in both
    /// classes.
    /// </summary>
    public unsafe int GetVCOP()
    {
        if (okPLL22150Handle != null)
        {
            return okPLL22150_GetVCOP(okPLL22150Handle);
        }
        else
        {
            return -1;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22150_GetVCOQ(void* pll);

    public unsafe int GetVCOQ()
    {
        if (okPLL22150Handle != null)
        {
            return okPLL22150_GetVCOQ(okPLL22150Handle);
        }
        else
        {
            return -1;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe double okPLL22150_GetVCOFrequency(void* pll);

    public unsafe double GetVCOFrequency()
    {
        if (okPLL22150Handle != null)
        {
            return okPLL22150_GetVCOFrequency(okPLL22150Handle);
        }
        else
        {
            return -999.999;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22150_SetDiv1(void* pll, ok_DividerSource divsrc, int n);

    /// <summary>
    /// The divider source enum and n are passed through unchanged; no range check happens on the
    /// managed side.
    /// </summary>
    public unsafe void SetDiv1(ok_DividerSource divsrc, int n)
    {
        if (okPLL22150Handle != null)
        {
            okPLL22150_SetDiv1(okPLL22150Handle, divsrc, n);
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22150_SetDiv2(void* pll, ok_DividerSource divsrc, int n);

    public unsafe void SetDiv2(ok_DividerSource divsrc, int n)
    {
        if (okPLL22150Handle != null)
        {
            okPLL22150_SetDiv2(okPLL22150Handle, divsrc, n);
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe ok_DividerSource okPLL22150_GetDiv1Source(void* pll);

    /// <summary>
    /// With no native object this falls back to ok_DivSrc_Ref, which cannot be told apart from a
    /// real Ref setting.
    /// </summary>
    public unsafe ok_DividerSource GetDiv1Source()
    {
        if (okPLL22150Handle != null)
        {
            return okPLL22150_GetDiv1Source(okPLL22150Handle);
        }
        else
        {
            return ok_DividerSource.ok_DivSrc_Ref;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe ok_DividerSource okPLL22150_GetDiv2Source(void* pll);


    public unsafe ok_DividerSource GetDiv2Source()
    {
        if (okPLL22150Handle != null)
        {
            return okPLL22150_GetDiv2Source(okPLL22150Handle);
        }
        else
        {
            return ok_DividerSource.ok_DivSrc_Ref;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22150_GetDiv1Divider(void* pll);

    public unsafe int GetDiv1Divider()
    {
        if (okPLL22150Handle != null)
        {
            return okPLL22150_GetDiv1Divider(okPLL22150Handle);
        }
        else
        {
            return -1;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22150_GetDiv2Divider(void* pll);

    public unsafe int GetDiv2Divider()
    {
        if (okPLL22150Handle != null)
        {
            return okPLL22150_GetDiv2Divider(okPLL22150Handle);
        }
        else
        {
            return -1;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22150_SetOutputSource(void* pll, int output, ok_ClockSource_22150 clksrc);

    /// <summary>
    /// The output index goes to native code unchecked; this setter reports no result, unlike the
    /// 22393 version.
    /// </summary>
    public unsafe void SetOutputSource(int output, ok_ClockSource_22150 clksrc)
    {
        if (okPLL22150Handle != null)
        {
            okPLL22150_SetOutputSource(okPLL22150Handle, output, clksrc);
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22150_SetOutputEnable(void* pll, int output, int enable);

    /// <summary>
    /// The bool is converted to the 1 or 0 int that the native signature takes.
    /// </summary>
    public unsafe void SetOutputEnable(int output, bool enable)
    {
        if (okPLL22150Handle != null)
        {
            if (enable == true)
                okPLL22150_SetOutputEnable(okPLL22150Handle, output, 1);
            else
                okPLL22150_SetOutputEnable(okPLL22150Handle, output, 0);
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe ok_ClockSource_22150 okPLL22150_GetOutputSource(void* pll, int output);

    /// <summary>
    /// With no native object this returns Ref, the enum's zero value, which is
    /// indistinguishable from a real setting.
    /// </summary>
    public unsafe ok_ClockSource_22150 GetOutputSource(int output)
    {
        if (okPLL22150Handle != null)
        {
            return okPLL22150_GetOutputSource(okPLL22150Handle, output);
        }
        else
        {
            return ok_ClockSource_22150.ok_ClkSrc22150_Ref;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe double okPLL22150_GetOutputFrequency(void* pll, int output);

    /// <summary>
    /// Returns -999.999 when there is no native object.
    /// </summary>
    public unsafe double GetOutputFequency(int output)
    {
        if (okPLL22150Handle != null)
        {
            return okPLL22150_GetOutputFrequency(okPLL22150Handle, output);
        }
        else
        {
            return -999.999;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22150_IsOutputEnabled(void* pll, int output);

    /// <summary>
    /// Nonzero native result becomes true; with no native object this returns false, the same as a
    /// disabled output.
    /// </summary>
    public unsafe bool IsOutputEnabled(int output)
    {
        if (okPLL22150Handle != null)
        {
            if (okPLL22150_IsOutputEnabled(okPLL22150Handle, output) != 0)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22150_InitFromProgrammingInfo(void* pll, SByte* buf);

    /// <summary>
    /// Copies the string into a 1024-byte zero-terminated buffer; a null buf throws
    /// NullReferenceException at buf.Length, but only when a native object exists.
    /// </summary>
    public unsafe void InitFromProgrammingInfo(String buf)
    {
        if (okPLL22150Handle != null)
        {
            SByte[] MyBuf = new SByte[1024];
            // Convert.ToSByte(char) throws OverflowException for any character above 127, so only
            // 7-bit text can be passed.
            for (int i = 0; i < buf.Length && i < 1024; i++)
            {
                MyBuf[i] = Convert.ToSByte(buf[i]);
            }
            // Terminator placement: a 5-character string gets MyBuf[5] = 0; a 1500-character
            // string copies 1024 characters and then overwrites index 1023, so native code sees
            // only the first 1023.
            if (buf.Length < 1024)
                MyBuf[buf.Length] = 0;
            else
                MyBuf[1023] = 0; //NULL TERMINATOR
            // The buffer stays pinned only for the duration of the native call.
            fixed (SByte* MyBufPtr = &MyBuf[0])
            {
                okPLL22150_InitFromProgrammingInfo(okPLL22150Handle, MyBufPtr);
            }
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22150_GetProgrammingInfo(void* pll, SByte* buf);

    /// <summary>
    /// Returns an empty string when there is no native object; otherwise returns the text up to the
    /// first zero byte of a 1024-byte buffer filled by native code.
    /// </summary>
    public unsafe String GetProgrammingInfo()
    {
        if (okPLL22150Handle != null)
        {
            // A new array starts as all zeros, so the result ends within the buffer as long as
            // native code leaves at least one zero byte in it.
            SByte[] MyBuf = new SByte[1024];
            fixed (SByte* MyBufPtr = &MyBuf[0])
            {
                okPLL22150_GetProgrammingInfo(okPLL22150Handle, MyBufPtr);
                return new String(MyBufPtr);
            }
        }
        else
        {
            // An empty string here means no native object, not empty programming info.
            return "";
        }
    }

    /// <summary>
    /// Exposes the raw handle so other native calls can take this object as a void*; the result is
    /// null before Construct or after Destruct, and a null pll throws NullReferenceException.
    /// </summary>
    public static unsafe implicit operator void*(okPLL22150 pll)
    {
        return pll.okPLL22150Handle;
    }
}



/// <summary>
/// Same handle lifecycle and fallback rules as okPLL22150, but indexed by PLL number n and with
/// setters that report success as bool.
/// </summary>
public class okPLL22393
{
    /// <summary>
    /// Null means no native object; it is set by Construct and cleared by Destruct.
    /// </summary>
    unsafe private void* okPLL22393Handle;

    unsafe public okPLL22393()
    {
        okPLL22393Handle = null;
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void* okPLL22393_Construct();

    /// <summary>
    /// Replaces any existing handle without releasing it; call Destruct before calling Construct
    /// again.
    /// </summary>
    public unsafe void Construct()
    {
        okPLL22393Handle = okPLL22393_Construct();
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22393_Destruct(void* pll);

    /// <summary>
    /// Must be called explicitly to free the native object, and it does nothing when the handle is
    /// already null.
    /// </summary>
    public unsafe void Destruct()
    {
        if (okPLL22393Handle != null)
        {
            okPLL22393_Destruct(okPLL22393Handle);
            okPLL22393Handle = null;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22393_SetCrystalLoad(void* pll, double capload);

    public unsafe void SetCrystalLoad(double capload)
    {
        if (okPLL22393Handle != null)
        {
            okPLL22393_SetCrystalLoad(okPLL22393Handle, capload);
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22393_SetReference(void* pll, double freq);

    /// <summary>
    /// Unlike the 22150 version, this takes no external-oscillator flag.
    /// </summary>
    public unsafe void SetReference(double freq)
    {
        if (okPLL22393Handle != null)
        {
            okPLL22393_SetReference(okPLL22393Handle, freq);
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe double okPLL22393_GetReference(void* pll);

    public unsafe double GetReference()
    {
        if (okPLL22393Handle != null)
        {
            return okPLL22393_GetReference(okPLL22393Handle);
        }
        else
        {
            return -999.999;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22393_SetPLLParameters(void* pll, int n, int p, int q, int enable);
    //PLL index n = 0, 1 ,2
    public unsafe bool SetPLLParameters(int n, int p, int q, int enable)
    {
        // Nonzero native result maps to true; with no native object this returns false, which
        // looks the same as a rejected parameter set.
        if (okPLL22393Handle != null)
        {
            if (okPLL22393_SetPLLParameters(okPLL22393Handle, n, p, q, enable) != 0)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22393_SetPLLLF(void* pll, int n, int lf);

    /// <summary>
    /// Follows the same pattern: nonzero means true, and false covers both a native failure and a
    /// missing native object.
    /// </summary>
    public unsafe bool SetPLLLF(int n, int lf)
    {
        if (okPLL22393Handle != null)
        {
            if (okPLL22393_SetPLLLF(okPLL22393Handle, n, lf) != 0)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22393_SetOutputDivider(void* pll, int n, int div);

    /// <summary>
    /// The output index n and the divider div are forwarded without validation.
    /// </summary>
    public unsafe bool SetOutputDivider(int n, int div)
    {
        if (okPLL22393Handle != null)
        {
            if (okPLL22393_SetOutputDivider(okPLL22393Handle, n, div) != 0)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22393_SetOutputSource(void* pll, int n, ok_ClockSource_22393 clksrc);

    /// <summary>
    /// Returns bool from the native int, unlike okPLL22150.SetOutputSource, which returns nothing.
    /// </summary>
    public unsafe bool SetOutputSource(int n, ok_ClockSource_22393 clksrc)
    {
        if (okPLL22393Handle != null)
        {
            if (okPLL22393_SetOutputSource(okPLL22393Handle, n, clksrc) != 0)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22393_SetOutputEnable(void* pll, int n, int enable);

    /// <summary>
    /// The bool is converted to 1 or 0 for the native int parameter; with no native object nothing
    /// happens.
    /// </summary>
    public unsafe void SetOutputEnable(int n, bool enable)
    {
        if (okPLL22393Handle != null)
        {
            if (enable == true)
                okPLL22393_SetOutputEnable(okPLL22393Handle, n, 1);
            else
                okPLL22393_SetOutputEnable(okPLL22393Handle, n, 0);
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22393_GetPLLP(void* pll, int n);

    /// <summary>
    /// Returns -1 when there is no native object; n is not range-checked here.
    /// </summary>
    public unsafe int GetPLLP(int n)
    {
        if (okPLL22393Handle != null)
        {
            return okPLL22393_GetPLLP(okPLL22393Handle, n);
        }
        else
        {
            return -1;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22393_GetPLLQ(void* pll, int n);

    public unsafe int GetPLLQ(int n)
    {
        if (okPLL22393Handle != null)
        {
            return okPLL22393_GetPLLQ(okPLL22393Handle, n);
        }
        else
        {
            return -1;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe double okPLL22393_GetPLLFrequency(void* pll, int n);

    /// <summary>
    /// Returns the -999.999 sentinel when there is no native object.
    /// </summary>
    public unsafe double GetPLLFequency(int n)
    {
        if (okPLL22393Handle != null)
        {
            return okPLL22393_GetPLLFrequency(okPLL22393Handle, n);
        }
        else
        {
            return -999.999;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22393_GetOutputDivider(void* pll, int n);

    /// <summary>
    /// The -1 fallback is a value that a valid divider setting would not report.
    /// </summary>
    public unsafe int GetOutputDivider(int n)
    {
        if (okPLL22393Handle != null)
        {
            return okPLL22393_GetOutputDivider(okPLL22393Handle, n);
        }
        else
        {
            return -1;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe ok_ClockSource_22393 okPLL22393_GetOutputSource(void* pll, int n);

    public unsafe ok_ClockSource_22393 GetOutputSource(int n)
    {
        if (okPLL22393Handle != null)
        {
            return okPLL22393_GetOutputSource(okPLL22393Handle, n);
        }
        else
        {
            // With no native object this returns Ref, the enum's zero value.
            return ok_ClockSource_22393.ok_ClkSrc22393_Ref;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe double okPLL22393_GetOutputFrequency(void* pll, int n);

    public unsafe double GetOutputFequency(int n)
    {
        if (okPLL22393Handle != null)
        {
            return okPLL22393_GetOutputFrequency(okPLL22393Handle, n);
        }
        else
        {
            return -999.999;
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22393_IsOutputEnabled(void* pll, int n);

    /// <summary>
    /// Nonzero native result becomes true; with no native object this returns false.
    /// </summary>
    public unsafe bool IsOutputEnabled(int n)
    {
        if (okPLL22393Handle != null)
        {
            if (okPLL22393_IsOutputEnabled(okPLL22393Handle, n) != 0)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe int okPLL22393_IsPLLEnabled(void* pll, int n);

    /// <summary>
    /// With no native object this reports false, which looks the same as a disabled PLL.
    /// </summary>
    public unsafe bool IsPLLEnabled(int n)
    {
        if (okPLL22393Handle != null)
        {
            if (okPLL22393_IsPLLEnabled(okPLL22393Handle, n) != 0)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22393_InitFromProgrammingInfo(void* pll, SByte* buf);

    /// <summary>
    /// Uses the same 1024-byte packing as the 22150 version: characters above 127 throw, input
    /// longer than 1023 characters is cut at 1023, and a null buf throws only when a native object
    /// exists.
    /// </summary>
    public unsafe void InitFromProgrammingInfo(String buf)
    {
        if (okPLL22393Handle != null)
        {
            // New SByte arrays are zero-filled, so every byte after the copied text is already a
            // terminator.
            SByte[] MyBuf = new SByte[1024];
            for (int i = 0; i < buf.Length && i < 1024; i++)
            {
                MyBuf[i] = Convert.ToSByte(buf[i]);
            }
            if (buf.Length < 1024)
                MyBuf[buf.Length] = 0;
            else
                MyBuf[1023] = 0; //NULL TERMINATOR
            fixed (SByte* MyBufPtr = &MyBuf[0])
            {
                okPLL22393_InitFromProgrammingInfo(okPLL22393Handle, MyBufPtr);
            }
        }
    }

    [DllImport("okFrontPanel.dll")]
    private static extern unsafe void okPLL22393_GetProgrammingInfo(void* pll, SByte* buf);

    /// <summary>
    /// Returns an empty string with no native object; otherwise returns the native text up to its
    /// first zero byte within 1024 bytes.
    /// </summary>
    public unsafe String GetProgrammingInfo()
    {
        if (okPLL22393Handle != null)
        {
            SByte[] MyBuf = new SByte[1024];
            fixed (SByte* MyBufPtr = &MyBuf[0])
            {
                okPLL22393_GetProgrammingInfo(okPLL22393Handle, MyBufPtr);
                return new String(MyBufPtr);
            }
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// Gives native callers the raw handle; it is null until Construct runs, and a null pll
    /// reference throws.
    /// </summary>
    public static unsafe implicit operator void*(okPLL22393 pll)
    {
        return pll.okPLL22393Handle;
    }
}

}
