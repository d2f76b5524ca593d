/*
 * Declares the P/Invoke entry points of the native library named by dllName, plus integer codes
 * for send operations and a flag for a native converter callback. All entry points are static
 * externs. Strings passed with LPStr are marshalled as null-terminated ANSI text, and pointers
 * come back as IntPtr values that the caller reads with Marshal. CB_Converter logs and sets
 * IsConverterBack when it is called.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class UNJni
{
	/// <summary>
	/// Consecutive codes 0 to 12, one per send operation; they are static readonly rather than
	/// const, so they cannot be used as switch case labels.
	/// </summary>
	public static readonly int SEND_REGISTER_CLIENT = 0;
	public static readonly int SEND_DEINIT_SERVICE = 1;
	public static readonly int SEND_SEARCH_DEVICE = 2;
	public static readonly int SEND_CONNECT_DEVICE = 3;
	public static readonly int SEND_DISCONNECT_DEVICE = 4;
	public static readonly int SEND_SEND_IOCTRL_MSG = 5;
	public static readonly int SEND_START_VIDEO_STREAM = 6;
	public static readonly int SEND_STOP_VIDEO_STREAM = 7;
	public static readonly int SEND_START_SPEAKER = 8;
	public static readonly int SEND_STOP_SPEAKER = 9;
	public static readonly int SEND_START_AUDIO = 10;
	public static readonly int SEND_STOP_AUDIO = 11;
	public static readonly int SEND_UPLOAD_FILE = 12;

	/// <summary>
	/// Shared by every DllImport below, so renaming the native library needs only this constant.
	/// </summary>
	public const string dllName = "ipcamera";

	/// <summary>
	/// CB_Converter sets this to true; this class never sets it back to false.
	/// </summary>
	public static bool IsConverterBack;

	/// <summary>
	/// StdCall signature that a native converter calls back with an int result; CB_Converter
	/// matches it.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.StdCall)]
	public delegate void ConverterCallBack(int ret);

	[DllImport(dllName, EntryPoint = "UnityInitNetClient")]
	public static extern int UnityInitNetClient();

	/// <summary>
	/// All seven arguments are passed by ref so the native side can write them; uid and data arrive
	/// as IntPtr values paired with separate length values.
	/// </summary>
	[DllImport(dllName, EntryPoint = "UnityGetMessage")]
	public static extern bool UnityGetMessage(ref int index, ref int sid, ref IntPtr uid, ref int uidLen, ref int cmdType, ref IntPtr data, ref int dataLen);

	[DllImport(dllName, EntryPoint = "UnityFinishGetMessage")]
	public static extern void UnityFinishGetMessage(int index);

	[DllImport(dllName, EntryPoint = "UnityGetVideoStreamState")]
	public static extern IntPtr UnityGetVideoStreamState();

	[DllImport(dllName, EntryPoint = "UnitySearchDevice")]
	public static extern int UnitySearchDevice();

	[DllImport(dllName, EntryPoint = "UnityConnectDevice")]
	public static extern int UnityConnectDevice([MarshalAs(UnmanagedType.LPStr)] string uid, [MarshalAs(UnmanagedType.LPStr)] string password);

	[DllImport(dllName, EntryPoint = "UnityConnectDeviceEx")]
	public static extern int UnityConnectDeviceEx([MarshalAs(UnmanagedType.LPStr)] string uid, [MarshalAs(UnmanagedType.LPStr)] string password);

	/// <summary>
	/// The byte array is marshalled as a pointer to its contents, with the length passed separately
	/// in nIOCtrlDataSize.
	/// </summary>
	[DllImport(dllName, EntryPoint = "UnitySendIOCtrl")]
	public static extern int UnitySendIOCtrl(int sid, int nIOCtrlType, byte[] cabIOCtrlData, int nIOCtrlDataSize);

	[DllImport(dllName, EntryPoint = "UnityCheckoutKey")]
	public static extern int UnityCheckoutKey(string ip, int port, int type);

	[DllImport(dllName, EntryPoint = "UnityStartIpcamStream")]
	public static extern int UnityStartIpcamStream([MarshalAs(UnmanagedType.LPStr)] string json);

	[DllImport(dllName, EntryPoint = "UnityStopIpcamStream")]
	public static extern int UnityStopIpcamStream([MarshalAs(UnmanagedType.LPStr)] string json);

	[DllImport(dllName, EntryPoint = "UnityStartIpcamStreamByURL")]
	public static extern int UnityStartIpcamStreamByURL(string url, int is_hardware);

	[DllImport(dllName, EntryPoint = "UnityStopIpcamStreamByURL")]
	public static extern void UnityStopIpcamStreamByURL();

	[DllImport(dllName, EntryPoint = "UnityGetUnityFrameInfo")]
	public static extern IntPtr UnityGetUnityFrameInfo();

	[DllImport(dllName, EntryPoint = "UnityDisConnectDevice")]
	public static extern int UnityDisConnectDevice(int sid);

	[DllImport(dllName, EntryPoint = "UnityDeInitNetClient")]
	public static extern int UnityDeInitNetClient();

	[DllImport(dllName, EntryPoint = "UnitySetCurrentRecordFrameNumber")]
	public static extern void UnitySetCurrentRecordFrameNumber(int f);

	[DllImport(dllName, EntryPoint = "UnityGetCurrentFrameNumber")]
	public static extern int UnityGetCurrentFrameNumber();

	[DllImport(dllName, EntryPoint = "StartRecord")]
	public static extern int StartRecord([MarshalAs(UnmanagedType.LPStr)] string path, int width, int height, float fps, int bitrate);

	[DllImport(dllName, EntryPoint = "StopRecord")]
	public static extern void StopRecord();

	[DllImport(dllName, EntryPoint = "RecordFrame")]
	public static extern int RecordFrame(IntPtr buffer);

	[DllImport(dllName, EntryPoint = "SetTextureFromUnity")]
	public static extern void SetTextureFromUnity(IntPtr textureY, IntPtr textureU, IntPtr textureV);

	/// <summary>
	/// Returns a native function pointer as an IntPtr, not a callable delegate.
	/// </summary>
	[DllImport(dllName, EntryPoint = "GetRenderEventFunc")]
	public static extern IntPtr GetRenderEventFunc();

	/// <summary>
	/// The delegate passed here must stay referenced from managed code for as long as native code
	/// may call it, or the garbage collector can free it.
	/// </summary>
	[DllImport(dllName, EntryPoint = "SetConverterCallback", CallingConvention = CallingConvention.StdCall)]
	public static extern void SetConverterCallback(ConverterCallBack CallBackFun);

	[DllImport(dllName, EntryPoint = "GetConverterEventFunc")]
	public static extern IntPtr GetConverterEventFunc();

	[DllImport(dllName, EntryPoint = "UnityIdrToImage")]
	public static extern int UnityIdrToImage(string idrFile, string imageFile);

	[DllImport(dllName, EntryPoint = "UnityMp4ToImage")]
	public static extern int UnityMp4ToImage(string srcPathname, string thumbPathname);

	public UNJni()
	{
	}

	/// <summary>
	/// Static and matching ConverterCallBack, so it can be passed to SetConverterCallback; it
	/// ignores ret and logs at error level.
	/// </summary>
	public static void CB_Converter(int ret)
	{
		Debug.LogError("CB_Converter");
		IsConverterBack = true;
	}
}
