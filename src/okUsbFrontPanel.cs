/*
 * Wraps a native device library behind a managed class that holds one opaque handle. The caller
 * creates the object, calls Construct to obtain the handle, and calls Destruct (or lets the
 * finalizer call it) to release it. Each public method first checks that the handle is non-null
 * and then forwards to the matching imported function; without a handle it returns a fixed
 * fallback such as ok_Failed, 0, -1, false, an empty string or ok_brdUnknown. String arguments and
 * results cross the boundary as zero-terminated sbyte buffers of 256 or 512 bytes, pinned with
 * fixed for the duration of the native call.
 */
using System;
using System.Runtime.InteropServices;

namespace okFrontPanelDLL
{
	// Typedefs (enums) for a few of the frequently used types in this API
	public enum ok_BoardModel : int
	{
		/// <summary>
		/// Values are cast directly from the int returned by the native board-model calls, and 0
		/// doubles as the fallback the wrappers return when there is no handle.
		/// </summary>
		ok_brdUnknown		= 0,
		ok_brdXEM3001v1		= 1,
		ok_brdXEM3001v2		= 2,
		ok_brdXEM3010		= 3,
		ok_brdXEM3005		= 4,
		ok_brdXEM3001CL		= 5,
		ok_brdXEM3020		= 6
	};

	public enum ok_DividerSource : int
	{
		ok_DivSrc_Ref		= 0,
		ok_DivSrc_VCO		= 1
	};

	public enum ok_ClockSource_22150 : int
	{
		ok_ClkSrc22150_Ref		= 0,
		ok_ClkSrc22150_Div1ByN	= 1,
		ok_ClkSrc22150_Div1By2	= 2,
		ok_ClkSrc22150_Div1By3	= 3,
		ok_ClkSrc22150_Div2ByN	= 4,
		ok_ClkSrc22150_Div2By2	= 5,
		ok_ClkSrc22150_Div2By4	= 6
	};

	public enum ok_ClockSource_22393 : int
	{
		/// <summary>
		/// No member has the value 1, so a native value of 1 cast to this type has no name and
		/// prints as the bare number.
		/// </summary>
		ok_ClkSrc22393_Ref	   = 0,
		ok_ClkSrc22393_PLL0_0  = 2,
		ok_ClkSrc22393_PLL0_180= 3,
		ok_ClkSrc22393_PLL1_0  = 4,
		ok_ClkSrc22393_PLL1_180= 5,
		ok_ClkSrc22393_PLL2_0  = 6,
		ok_ClkSrc22393_PLL2_180= 7
	};

	public enum ok_ErrorCode : int
	{
		/// <summary>
		/// Success is 0 and every listed failure is negative, so a result below zero means failure;
		/// the wrappers return ok_Failed (-1) when there is no handle, which looks the same as a
		/// native failure.
		/// </summary>
		ok_NoError					= 0,
		ok_Failed					= -1,
		ok_Timeout					= -2,
		ok_DoneNotHigh				= -3,
		ok_TransferError			= -4,
		ok_CommunicationError		= -5,
		ok_InvalidBitstream			= -6,
		ok_FileError				= -7,
		ok_DeviceNotOpen			= -8,
		ok_InvalidEndpoint			= -9,
		ok_InvalidBlockSize			= -10,
		ok_I2CRestrictedAddress		= -11,
		ok_I2CBitError				= -12,
		ok_I2CNack					= -13,
		ok_I2CUnknownStatus			= -14,
		ok_UnsupportedFeature		= -15
	};

	/**
	 * An interface to USB FrontPanel devices.  An application
	 * can control any device which has an installed FrontPanel
	 * User Application.
	 * 
	 * @see okFrontPanel.dll
	 */
	public class okUsbFrontPanel
	{
		#region DLL imports
		// Declarations and wrappers for frontpanel.dll exports 
		[DllImport("okFrontPanel.dll")]
		unsafe static extern void* okUsbFrontPanel_Construct();
		/// <summary>
		/// The void* result of the native destructor is discarded by Destruct.
		/// </summary>
		[DllImport("okFrontPanel.dll")]
		unsafe static extern void* okUsbFrontPanel_Destruct(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_WriteI2C(void* hnd, int addr, int length, sbyte *data);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_ReadI2C(void* hnd, int addr, int length, sbyte *data);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern int okUsbFrontPanel_Has16BitHostInterface(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern int okUsbFrontPanel_IsHighSpeed(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_BoardModel okUsbFrontPanel_GetBoardModel(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern int okUsbFrontPanel_GetDeviceCount(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_BoardModel okUsbFrontPanel_GetDeviceListModel(void* hnd, int num);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern void okUsbFrontPanel_GetDeviceListSerial(void* hnd, int num, sbyte *buf, int len);
		/// <summary>
		/// Expects a pointer to a zero-terminated byte string, or null, which OpenBySerial passes
		/// when given a null serial.
		/// </summary>
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_OpenBySerial(void* hnd, sbyte *serial);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern int okUsbFrontPanel_IsOpen(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern void okUsbFrontPanel_EnableAsynchronousTransfers(void* hnd, int enable);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_SetBTPipePollingInterval(void* hnd, int interval);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern void okUsbFrontPanel_SetTimeout(void* hnd, int timeout);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern int okUsbFrontPanel_GetDeviceMajorVersion(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern int okUsbFrontPanel_GetDeviceMinorVersion(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_ResetFPGA(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern void okUsbFrontPanel_GetSerialNumber(void* hnd, sbyte *buf);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern void okUsbFrontPanel_GetDeviceID(void* hnd, sbyte *buf);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern void okUsbFrontPanel_SetDeviceID(void* hnd, sbyte *strID);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_ConfigureFPGA(void* hnd, sbyte *strFilename);
		/// <summary>
		/// C# long is always 64 bits, so all lengths declared long here are passed as 64-bit
		/// values.
		/// </summary>
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_ConfigureFPGAFromMemory(void* hnd, sbyte *data, long length);
		/// <summary>
		/// The PLL configuration pointers are opaque here; the wrappers pass the caller's pointer
		/// through unchanged, so the caller owns and sizes that memory.
		/// </summary>
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_GetPLL22150Configuration(void* hnd, void* pll);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_SetPLL22150Configuration(void* hnd, void* pll);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_GetEepromPLL22150Configuration(void* hnd, void* pll);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_SetEepromPLL22150Configuration(void* hnd, void* pll);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_GetPLL22393Configuration(void* hnd, void* pll);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_SetPLL22393Configuration(void* hnd, void* pll);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_GetEepromPLL22393Configuration(void* hnd, void* pll);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_SetEepromPLL22393Configuration(void* hnd, void* pll);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_LoadDefaultPLLConfiguration(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern int okUsbFrontPanel_IsFrontPanelEnabled(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern int okUsbFrontPanel_IsFrontPanel3Supported(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern void okUsbFrontPanel_UpdateWireIns(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_SetWireInValue(void* hnd, int ep, int val, int mask);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern void okUsbFrontPanel_UpdateWireOuts(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern int okUsbFrontPanel_GetWireOutValue(void* hnd, int epAddr);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern ok_ErrorCode okUsbFrontPanel_ActivateTriggerIn(void* hnd, int epAddr, int bit);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern void okUsbFrontPanel_UpdateTriggerOuts(void* hnd);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern int okUsbFrontPanel_IsTriggered(void* hnd, int epAddr, int mask);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern long okUsbFrontPanel_GetLastTransferLength(void* hnd); 
		[DllImport("okFrontPanel.dll")]
		unsafe static extern long okUsbFrontPanel_WriteToPipeIn(void* hnd, int epAddr, long length, sbyte *data);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern long okUsbFrontPanel_ReadFromPipeOut(void* hnd, int epAddr, long length, sbyte *data);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern long okUsbFrontPanel_WriteToBlockPipeIn(void* hnd, int epAddr, int blockSize, long length, sbyte *data);
		[DllImport("okFrontPanel.dll")]
		unsafe static extern long okUsbFrontPanel_ReadFromBlockPipeOut(void* hnd, int epAddr, int blockSize, long length, sbyte *data);
		#endregion

		// okUsbFrontPanelHandle is a non-accessible Handle (a void pointer)
		unsafe void *okUsbFrontPanelHandle;

		// Constructor
		public unsafe okUsbFrontPanel()
		{
			// Leaving the handle null makes every method return its fallback until Construct is
			// called.
			okUsbFrontPanelHandle = null;
		}
		
		public unsafe void Construct()
		{
			// Must run before any other method does real work; the returned pointer is stored as
			// is, so a null result keeps the object in its no-handle state.
			okUsbFrontPanelHandle = okUsbFrontPanel_Construct();
		}

		~okUsbFrontPanel()
		{
			// Runs on the garbage collector's finalizer thread and releases the native object if
			// the caller never called Destruct.
			Destruct();
		}

		public unsafe void Destruct()
		{
			// The null check plus the reset below make repeated calls harmless: after an explicit
			// Destruct, the finalizer's call finds null and does nothing.
			if(okUsbFrontPanelHandle != null)
			{
				okUsbFrontPanel_Destruct(okUsbFrontPanelHandle);
				okUsbFrontPanelHandle = null;
			}
		}

		/// <summary>
		/// data must point to at least length bytes that stay valid for the call; the native error
		/// code is returned unchanged.
		/// </summary>
		public unsafe ok_ErrorCode WriteI2C(int addr, int length, void *data)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_WriteI2C(okUsbFrontPanelHandle, addr, length, (sbyte *)data);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}

		/// <summary>
		/// The native call writes the bytes read into the caller's buffer, which must hold at least
		/// length bytes.
		/// </summary>
		public unsafe ok_ErrorCode ReadI2C(int addr, int length, void *data)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_ReadI2C(okUsbFrontPanelHandle, addr, length, (sbyte *)data);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}

		/// <summary>
		/// Any nonzero native int maps to true and zero to false; the same mapping is used by the
		/// other bool wrappers.
		/// </summary>
		public unsafe bool Has16BitHostInterface()
		{
			if(okUsbFrontPanelHandle != null)
				if(okUsbFrontPanel_Has16BitHostInterface(okUsbFrontPanelHandle) != 0) return true; else return false;
			else return false;
		}

		public unsafe bool IsHighSpeed()
		{
			if(okUsbFrontPanelHandle != null)
				if(okUsbFrontPanel_IsHighSpeed(okUsbFrontPanelHandle) != 0) return true; else return false;
			else return false;
		}

		public unsafe ok_BoardModel GetBoardModel()
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_GetBoardModel(okUsbFrontPanelHandle);
			}
			else
				return ok_BoardModel.ok_brdUnknown;
		}
		
		/// <summary>
		/// Returns 0 without a handle, which cannot be told apart from an empty device list.
		/// </summary>
		public unsafe int GetDeviceCount()
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_GetDeviceCount(okUsbFrontPanelHandle);
			}
			else
				return 0;
		}
		
		/// <summary>
		/// num is passed unchanged; the wrapper does no range check against GetDeviceCount.
		/// </summary>
		public unsafe ok_BoardModel GetDeviceListModel(int num)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_GetDeviceListModel(okUsbFrontPanelHandle, num);
			}
			else
				return ok_BoardModel.ok_brdUnknown;
		}

		public unsafe string GetDeviceListSerial(int num)
		{
			if(okUsbFrontPanelHandle != null)
			{
				// The array starts zero-filled and its size, 256, is passed as the capacity, so if
				// nothing is written the result is an empty string.
				sbyte[] s = new sbyte[256];
				// fixed pins the array so the garbage collector cannot move it while native code
				// writes to it and while the string is built.
				fixed(sbyte *p = &s[0])
				{
					okUsbFrontPanel_GetDeviceListSerial(okUsbFrontPanelHandle, num, p, 256);
					// new string(sbyte*) reads bytes up to the first zero, so the serial ends at
					// the terminator the native side writes.
					return new string(p);
				}
			}
			else
				return "";
		}

		public unsafe ok_ErrorCode OpenBySerial(string serial)
		{
			if(okUsbFrontPanelHandle != null)
			{
				// Each char is converted on its own with Convert.ToSByte, which throws
				// OverflowException for any char above 127, so only 7-bit characters are accepted.
				sbyte[] s = new sbyte[256];
				if(serial != null)
				{
					for(int i=0; i < serial.Length && i < 256; i++)
						s[i] = Convert.ToSByte(serial[i]);
					// The terminator goes right after the text, or over the last byte when the
					// input fills the buffer. Example: "ABC" gives 65, 66, 67, 0; a 300-char
					// serial copies 256 chars and then byte 255 is set to 0, leaving 255 chars.
					if(serial.Length >= 256)
						s[255] = 0;
					else
						s[serial.Length] = 0;
				
					fixed(sbyte *p = &s[0])
					{
						return okUsbFrontPanel_OpenBySerial(okUsbFrontPanelHandle, p);
					}
				}
				else
					return okUsbFrontPanel_OpenBySerial(okUsbFrontPanelHandle, null);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}
		
		public unsafe bool IsOpen()
		{
			if(okUsbFrontPanelHandle != null)
				if(okUsbFrontPanel_IsOpen(okUsbFrontPanelHandle) != 0) return true; else return false;
			else return false;
		}
		
		public unsafe void EnableAsynchronousTransfers(bool enable)
		{
			if(okUsbFrontPanelHandle != null)
			{
				// The bool is turned into 1 or 0 because the native function takes an int.
				if(enable) okUsbFrontPanel_EnableAsynchronousTransfers(okUsbFrontPanelHandle, 1);
				else okUsbFrontPanel_EnableAsynchronousTransfers(okUsbFrontPanelHandle, 0);
			}
		}
		
		public unsafe ok_ErrorCode SetBTPipePollingInterval(int interval)
		{
			if(okUsbFrontPanelHandle != null)
				return okUsbFrontPanel_SetBTPipePollingInterval(okUsbFrontPanelHandle, interval);
			else
				return ok_ErrorCode.ok_Failed;
		}
		
		/// <summary>
		/// Without a handle the timeout is dropped silently; there is no return value to report it.
		/// </summary>
		public unsafe void SetTimeout(int timeout)
		{
			if(okUsbFrontPanelHandle != null)
				okUsbFrontPanel_SetTimeout(okUsbFrontPanelHandle, timeout);
		}
		
		public unsafe int GetDeviceMajorVersion()
		{
			// -1 is the no-handle result here and for the minor version.
			if(okUsbFrontPanelHandle != null)
				return okUsbFrontPanel_GetDeviceMajorVersion(okUsbFrontPanelHandle);
			else
				return -1;
		}

		public unsafe int GetDeviceMinorVersion()
		{
			if(okUsbFrontPanelHandle != null)
				return okUsbFrontPanel_GetDeviceMinorVersion(okUsbFrontPanelHandle);
			else
				return -1;
		}
		
		public unsafe ok_ErrorCode ResetFPGA()
		{
			if(okUsbFrontPanelHandle != null)
				return okUsbFrontPanel_ResetFPGA(okUsbFrontPanelHandle);
			else
				return ok_ErrorCode.ok_Failed;
		}

		public unsafe string GetSerialNumber()
		{
			if(okUsbFrontPanelHandle != null)
			{
				// No capacity is passed to this native call, so the 256-byte buffer is the only
				// space it can write into.
				sbyte[] s = new sbyte[256];
				fixed(sbyte *p = &s[0])
				{
					okUsbFrontPanel_GetSerialNumber(okUsbFrontPanelHandle, p);
					return new string(p);
				}
			}
			else
				return "";
		}

		public unsafe string GetDeviceID()
		{
			if(okUsbFrontPanelHandle != null)
			{
				sbyte[] s = new sbyte[256];
				fixed(sbyte *p = &s[0])
				{
					okUsbFrontPanel_GetDeviceID(okUsbFrontPanelHandle, p);
					return new string(p);
				}
			}
			else
				return "";
		}

		/// <summary>
		/// Does nothing without a handle; with one, a null id throws NullReferenceException at
		/// id.Length.
		/// </summary>
		public unsafe void SetDeviceID(string id)
		{
			if(okUsbFrontPanelHandle != null)
			{
				sbyte[] s = new sbyte[256];
				// Same conversion and truncation as OpenBySerial: chars above 127 throw
				// OverflowException and at most 255 chars reach the native side.
				for(int i=0; i < id.Length && i < 256; i++)
					s[i] = Convert.ToSByte(id[i]);
				if(id.Length >= 256)
					s[255] = 0;
				else
					s[id.Length] = 0;

				fixed(sbyte *p = &s[0])
				{
					okUsbFrontPanel_SetDeviceID(okUsbFrontPanelHandle, p);
				}
			}
		}
		
		public unsafe ok_ErrorCode ConfigureFPGA(string strFilename)
		{
			if(okUsbFrontPanelHandle != null)
			{
				// File names get a 512-byte buffer; a 600-char path is copied up to index 511 and
				// byte 511 is then overwritten by the terminator, leaving 511 chars. A null name
				// throws NullReferenceException, and any char above 127 throws OverflowException.
				sbyte[] s = new sbyte[512];
				for(int i=0; i < strFilename.Length && i < 512; i++)
					s[i] = Convert.ToSByte(strFilename[i]);
				if(strFilename.Length >= 512)
					s[511] = 0;
				else
					s[strFilename.Length] = 0;

				fixed(sbyte *p = &s[0])
				{
					return okUsbFrontPanel_ConfigureFPGA(okUsbFrontPanelHandle, p);
				}
			}
			else
				return ok_ErrorCode.ok_Failed;
		}
		
		/// <summary>
		/// data must point to length bytes that stay valid until the call returns.
		/// </summary>
		public unsafe ok_ErrorCode ConfigureFPGAFromMemory(void *data, long length)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_ConfigureFPGAFromMemory(okUsbFrontPanelHandle, (sbyte *)data, length);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}
		
		/// <summary>
		/// The caller supplies a buffer that the native call fills with the current configuration.
		/// </summary>
		public unsafe ok_ErrorCode GetPLL22150Configuration(void *pll)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_GetPLL22150Configuration(okUsbFrontPanelHandle, pll);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}
		
		/// <summary>
		/// The caller supplies a pointer to the configuration that is sent to the native call.
		/// </summary>
		public unsafe ok_ErrorCode SetPLL22150Configuration(void *pll)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_SetPLL22150Configuration(okUsbFrontPanelHandle, pll);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}
		
		public unsafe ok_ErrorCode GetEepromPLL22150Configuration(void *pll)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_GetEepromPLL22150Configuration(okUsbFrontPanelHandle, pll);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}
		
		public unsafe ok_ErrorCode SetEepromPLL22150Configuration(void *pll)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_SetEepromPLL22150Configuration(okUsbFrontPanelHandle, pll);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}
		
		public unsafe ok_ErrorCode GetPLL22393Configuration(void *pll)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_GetPLL22393Configuration(okUsbFrontPanelHandle, pll);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}

		public unsafe ok_ErrorCode SetPLL22393Configuration(void *pll)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_SetPLL22393Configuration(okUsbFrontPanelHandle, pll);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}
		
		public unsafe ok_ErrorCode GetEepromPLL22393Configuration(void *pll)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_GetEepromPLL22393Configuration(okUsbFrontPanelHandle, pll);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}

		public unsafe ok_ErrorCode SetEepromPLL22393Configuration(void *pll)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_SetEepromPLL22393Configuration(okUsbFrontPanelHandle, pll);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}
		
		public unsafe ok_ErrorCode LoadDefaultPLLConfiguration(void *pll)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_LoadDefaultPLLConfiguration(okUsbFrontPanelHandle);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}

		public unsafe bool IsFrontPanelEnabled()
		{
			if(okUsbFrontPanelHandle != null)
				if(okUsbFrontPanel_IsFrontPanelEnabled(okUsbFrontPanelHandle) != 0) return true; else return false;
			else return false;
		}
		
		public unsafe bool IsFrontPanel3Supported()
		{
			if(okUsbFrontPanelHandle != null)
				if(okUsbFrontPanel_IsFrontPanel3Supported(okUsbFrontPanelHandle) != 0) return true; else return false;
			else return false;
		}

		/// <summary>
		/// Each Update call and each value accessor is a separate native call; this class adds no
		/// batching or caching of its own.
		/// </summary>
		public unsafe void UpdateWireIns()
		{
			if(okUsbFrontPanelHandle != null)
			{
				okUsbFrontPanel_UpdateWireIns(okUsbFrontPanelHandle);
			}
		}
		
		/// <summary>
		/// ep, val and mask are passed unchanged; the wrapper does not check the endpoint or
		/// combine val with mask itself.
		/// </summary>
		public unsafe ok_ErrorCode SetWireInValue(int ep, int val, int mask)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_SetWireInValue(okUsbFrontPanelHandle, ep, val, mask);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}
		
		public unsafe void UpdateWireOuts()
		{
			if(okUsbFrontPanelHandle != null)
			{
				okUsbFrontPanel_UpdateWireOuts(okUsbFrontPanelHandle);
			}
		}
		
		/// <summary>
		/// Returns 0 without a handle, the same as a wire that reads zero.
		/// </summary>
		public unsafe int GetWireOutValue(int epAddr)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_GetWireOutValue(okUsbFrontPanelHandle, epAddr);
			}
			else
				return 0;
		}
		
		/// <summary>
		/// epAddr and bit are forwarded as is, with no range check in this wrapper.
		/// </summary>
		public unsafe ok_ErrorCode ActivateTriggerIn(int epAddr, int bit)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_ActivateTriggerIn(okUsbFrontPanelHandle, epAddr, bit);
			}
			else
				return ok_ErrorCode.ok_Failed;
		}
		
		public unsafe void UpdateTriggerOuts()
		{
			if(okUsbFrontPanelHandle != null)
			{
				okUsbFrontPanel_UpdateTriggerOuts(okUsbFrontPanelHandle);
			}
		}
		
		/// <summary>
		/// mask is passed to the native call, and any nonzero result maps to true.
		/// </summary>
		public unsafe bool IsTriggered(int epAddr, int mask)
		{
			if(okUsbFrontPanelHandle != null)
				if(okUsbFrontPanel_IsTriggered(okUsbFrontPanelHandle, epAddr, mask) != 0) return true; else return false;
			else return false;
		}
		
		/// <summary>
		/// Returns 0 without a handle, so 0 does not by itself mean that a transfer moved nothing.
		/// </summary>
		public unsafe long GetLastTransferLength()
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_GetLastTransferLength(okUsbFrontPanelHandle);
			}
			else
				return 0;
		}

		/// <summary>
		/// data must hold at least length bytes; the native long result is returned as is, and 0 is
		/// also returned when there is no handle.
		/// </summary>
		public unsafe long WriteToPipeIn(int epAddr, long length, void *data)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_WriteToPipeIn(okUsbFrontPanelHandle, epAddr, length, (sbyte *)data);
			}
			else
				return 0;
		}

		/// <summary>
		/// The native call writes into data, which must hold at least length bytes; 0 is also the
		/// no-handle result.
		/// </summary>
		public unsafe long ReadFromPipeOut(int epAddr, long length, void *data)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_ReadFromPipeOut(okUsbFrontPanelHandle, epAddr, length, (sbyte *)data);
			}
			else
				return 0;
		}

		/// <summary>
		/// blockSize and length are forwarded unchanged; whether length must be a multiple of
		/// blockSize is left to the native side, which can return a negative length or error value.
		/// </summary>
		public unsafe long WriteToBlockPipeIn(int epAddr, int blockSize, long length, void *data)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_WriteToBlockPipeIn(okUsbFrontPanelHandle, epAddr, blockSize, length, (sbyte *)data);
			}
			else
				return 0;
		}

		/// <summary>
		/// As with the block write, sizes are not checked here and the native result is returned
		/// unchanged, with 0 when there is no handle.
		/// </summary>
		public unsafe long ReadFromBlockPipeOut(int epAddr, int blockSize, long length, void *data)
		{
			if(okUsbFrontPanelHandle != null)
			{
				return okUsbFrontPanel_ReadFromBlockPipeOut(okUsbFrontPanelHandle, epAddr, blockSize, length, (sbyte *)data);
			}
			else
				return 0;
		}
	};
}
