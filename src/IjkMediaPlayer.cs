/*
 * Wraps a native library named "ipcamera" through P/Invoke and offers a listener-based player API:
 * setters store one delegate per event, and the control methods forward straight to the native
 * exports. The constructor stores the new object in the static mInstance and runs native setup.
 * Native events do not arrive through callbacks here. Instead ProcessNativeMessage must be given a
 * message code and two arguments, the same shape as GetPlayerMessage's three out parameters. It
 * switches on the code to call the matching listener. stayAwake has an empty body, so its calls
 * have no effect.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class IjkMediaPlayer
{
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		/// <summary>
		/// Keeps the type passed to the constructor; nothing in this class reads it.
		/// </summary>
		private Type type;

		public MonoPInvokeCallbackAttribute(Type t)
		{
			type = t;
		}
	}

	public delegate void OnPreparedListener();

	public delegate void OnCompletionListener();

	/// <summary>
	/// ProcessNativeMessage always passes a value clamped to the range 0 to 100.
	/// </summary>
	public delegate void OnBufferingUpdateListener(int percent);

	public delegate void OnSeekCompleteListener();

	/// <summary>
	/// Returning false raises the completion listener in ProcessNativeMessage.
	/// </summary>
	public delegate bool OnErrorListener(int what, int extra);

	public delegate void OnInfoListener(int what, int extra);

	/// <summary>
	/// Message codes that ProcessNativeMessage matches against its first argument.
	/// </summary>
	private const int MEDIA_NOP = 0;

	private const int MEDIA_PREPARED = 1;

	private const int MEDIA_PLAYBACK_COMPLETE = 2;

	private const int MEDIA_BUFFERING_UPDATE = 3;

	private const int MEDIA_SEEK_COMPLETE = 4;

	private const int MEDIA_SET_VIDEO_SIZE = 5;

	private const int MEDIA_TIMED_TEXT = 99;

	private const int MEDIA_ERROR = 100;

	private const int MEDIA_INFO = 200;

	/// <summary>
	/// Shares the value 10001 with MEDIA_INFO_VIDEO_ROTATION_CHANGED, but it is compared with the
	/// message code, while info codes are compared with arg1.
	/// </summary>
	private const int MEDIA_SET_VIDEO_SAR = 10001;

	/// <summary>
	/// Info codes arrive in arg1 when the message is MEDIA_INFO. Only VIDEO_RENDERING_START is
	/// checked here; every info code is passed on to OnInfoListener unchanged.
	/// </summary>
	private const int MEDIA_INFO_UNKNOWN = 1;

	private const int MEDIA_INFO_STARTED_AS_NEXT = 2;

	private const int MEDIA_INFO_VIDEO_RENDERING_START = 3;

	private const int MEDIA_INFO_VIDEO_TRACK_LAGGING = 700;

	private const int MEDIA_INFO_BUFFERING_START = 701;

	private const int MEDIA_INFO_BUFFERING_END = 702;

	private const int MEDIA_INFO_NETWORK_BANDWIDTH = 703;

	private const int MEDIA_INFO_BAD_INTERLEAVING = 800;

	private const int MEDIA_INFO_NOT_SEEKABLE = 801;

	private const int MEDIA_INFO_METADATA_UPDATE = 802;

	private const int MEDIA_INFO_TIMED_TEXT_ERROR = 900;

	private const int MEDIA_INFO_UNSUPPORTED_SUBTITLE = 901;

	private const int MEDIA_INFO_SUBTITLE_TIMED_OUT = 902;

	private const int MEDIA_INFO_VIDEO_ROTATION_CHANGED = 10001;

	private const int MEDIA_INFO_AUDIO_RENDERING_START = 10002;

	/// <summary>
	/// Property ids to pass to IjkMediaPlayer_getPropertyFloat or IjkMediaPlayer_getPropertyLong,
	/// each of which also takes a default value.
	/// </summary>
	public const int PROP_FLOAT_VIDEO_DECODE_FRAMES_PER_SECOND = 10001;

	public const int PROP_FLOAT_VIDEO_OUTPUT_FRAMES_PER_SECOND = 10002;

	public const int FFP_PROP_FLOAT_PLAYBACK_RATE = 10003;

	public const int FFP_PROP_INT64_VIDEO_CACHED_DURATION = 20005;

	public const int FFP_PROP_INT64_AUDIO_CACHED_DURATION = 20006;

	public const int FFP_PROP_INT64_VIDEO_CACHED_BYTES = 20007;

	public const int FFP_PROP_INT64_AUDIO_CACHED_BYTES = 20008;

	public const int FFP_PROP_INT64_VIDEO_CACHED_PACKETS = 20009;

	public const int FFP_PROP_INT64_AUDIO_CACHED_PACKETS = 20010;

	/// <summary>
	/// Each constructor call overwrites this, so it refers to the most recently created player;
	/// this class never reads it.
	/// </summary>
	private static IjkMediaPlayer mInstance;

	/// <summary>
	/// Only recorded; the native call receives the path directly.
	/// </summary>
	private string mDataSource;

	private OnPreparedListener mOnPreparedListener;

	private OnCompletionListener mOnCompletionListener;

	private OnBufferingUpdateListener mOnBufferingUpdateListener;

	private OnSeekCompleteListener mOnSeekCompleteListener;

	private OnErrorListener mOnErrorListener;

	private OnInfoListener mOnInfoListener;

	/// <summary>
	/// Private and never assigned in this class, so it stays false and Log writes nothing.
	/// </summary>
	private bool isShowLog;

	/// <summary>
	/// None of these exports takes a player handle argument.
	/// </summary>
	[DllImport("ipcamera")]
	public static extern void Unity_Player_Init();

	/// <summary>
	/// The int return value and the three out values line up with ProcessNativeMessage's
	/// parameters.
	/// </summary>
	[DllImport("ipcamera")]
	public static extern int GetPlayerMessage(out int message, out int arg1, out int arg2);

	[DllImport("ipcamera")]
	public static extern void IjkMediaPlayer_native_setup();

	[DllImport("ipcamera")]
	public static extern float IjkMediaPlayer_getPropertyFloat(int id, float default_value);

	[DllImport("ipcamera")]
	public static extern long IjkMediaPlayer_getPropertyLong(int id, long default_value);

	[DllImport("ipcamera")]
	public static extern int IjkMediaPlayer_setDataSourceAndHeaders([MarshalAs(UnmanagedType.LPStr)] string path);

	[DllImport("ipcamera")]
	public static extern void IjkMediaPlayer_prepareAsync();

	[DllImport("ipcamera")]
	public static extern void IjkMediaPlayer_start();

	[DllImport("ipcamera")]
	public static extern void IjkMediaPlayer_stop();

	[DllImport("ipcamera")]
	public static extern void IjkMediaPlayer_pause();

	[DllImport("ipcamera")]
	public static extern void IjkMediaPlayer_seekTo(long msec);

	[DllImport("ipcamera")]
	public static extern int IjkMediaPlayer_isPlaying();

	[DllImport("ipcamera")]
	public static extern long IjkMediaPlayer_getCurrentPosition();

	[DllImport("ipcamera")]
	public static extern long IjkMediaPlayer_getDuration();

	[DllImport("ipcamera")]
	public static extern long IjkMediaPlayer_release();

	[DllImport("ipcamera")]
	public static extern long IjkMediaPlayer_reset();

	/// <summary>
	/// Native setup runs again on every construction, not only for the first instance.
	/// </summary>
	public IjkMediaPlayer()
	{
		mInstance = this;
		initPlayer();
	}

	public void setOnPreparedListener(OnPreparedListener listener)
	{
		mOnPreparedListener = listener;
	}

	public void setOnCompletionListener(OnCompletionListener listener)
	{
		mOnCompletionListener = listener;
	}

	public void setOnBufferingUpdateListener(OnBufferingUpdateListener listener)
	{
		mOnBufferingUpdateListener = listener;
	}

	public void setOnSeekCompleteListener(OnSeekCompleteListener listener)
	{
		mOnSeekCompleteListener = listener;
	}

	public void setOnErrorListener(OnErrorListener listener)
	{
		mOnErrorListener = listener;
	}

	public void setOnInfoListener(OnInfoListener listener)
	{
		mOnInfoListener = listener;
	}

	private void initPlayer()
	{
		Log("initPlayer");
		IjkMediaPlayer_native_setup();
	}

	public void setDataSource(string path)
	{
		Log("setDataSource " + path);
		mDataSource = path;
		IjkMediaPlayer_setDataSourceAndHeaders(path);
	}

	public void prepareAsync()
	{
		Log("prepareAsync");
		IjkMediaPlayer_prepareAsync();
	}

	private void stayAwake(bool awake)
	{
	}

	public void start()
	{
		stayAwake(awake: true);
		IjkMediaPlayer_start();
	}

	public void stop()
	{
		stayAwake(awake: false);
		IjkMediaPlayer_stop();
	}

	public void pause()
	{
		stayAwake(awake: false);
		IjkMediaPlayer_pause();
	}

	public void release()
	{
		stayAwake(awake: false);
		IjkMediaPlayer_release();
	}

	public void reset()
	{
		stayAwake(awake: false);
		IjkMediaPlayer_reset();
	}

	public bool isPlaying()
	{
		// Any nonzero native result counts as playing.
		return IjkMediaPlayer_isPlaying() != 0;
	}

	public long getCurrentPosition()
	{
		return IjkMediaPlayer_getCurrentPosition();
	}

	public long getDuration()
	{
		return IjkMediaPlayer_getDuration();
	}

	public void seekTo(long msec)
	{
		IjkMediaPlayer_seekTo(msec);
	}

	public void ProcessNativeMessage(int message, int arg1, int arg2)
	{
		switch (message)
		{
		case MEDIA_PREPARED:
			if (mOnPreparedListener != null)
			{
				mOnPreparedListener();
			}
			break;
		case MEDIA_PLAYBACK_COMPLETE:
			stayAwake(awake: false);
			if (mOnCompletionListener != null)
			{
				mOnCompletionListener();
			}
			break;
		case MEDIA_BUFFERING_UPDATE:
		{
			// arg1 is taken as a buffered position and turned into a percent of the duration. For
			// example, 45000 of 90000 gives 50. If the duration is 0 or less the percent stays 0,
			// and positions past the end are capped at 100.
			long position = arg1;
			if (position < 0)
			{
				position = 0L;
			}
			long percent = 0L;
			long duration = getDuration();
			if (duration > 0)
			{
				percent = position * 100 / duration;
			}
			if (percent >= 100)
			{
				percent = 100L;
			}
			if (mOnBufferingUpdateListener != null)
			{
				mOnBufferingUpdateListener((int)percent);
			}
			break;
		}
		case MEDIA_SEEK_COMPLETE:
			if (mOnSeekCompleteListener != null)
			{
				mOnSeekCompleteListener();
			}
			break;
		// These codes are accepted but ignored, so they do not reach the unknown-message log in
		// the default case.
		case MEDIA_SET_VIDEO_SIZE:
			break;
		case MEDIA_ERROR:
			Debug.LogError("Error (" + arg1 + "," + arg2 + ")");
			// The error listener is called only when set. Completion fires when no listener is
			// set or that listener returns false.
			if ((mOnErrorListener == null || !mOnErrorListener(arg1, arg2)) && mOnCompletionListener != null)
			{
				mOnCompletionListener();
			}
			// This runs after the listeners, whatever the error listener returned.
			stayAwake(awake: false);
			break;
		case MEDIA_INFO:
			// Only logged, and only when logging is on.
			if (arg1 == MEDIA_INFO_VIDEO_RENDERING_START)
			{
				Log("Info: MEDIA_INFO_VIDEO_RENDERING_START\n");
			}
			if (mOnInfoListener != null)
			{
				mOnInfoListener(arg1, arg2);
			}
			break;
		case MEDIA_TIMED_TEXT:
			break;
		case MEDIA_NOP:
			break;
		case MEDIA_SET_VIDEO_SAR:
			break;
		default:
			// Unrecognized codes are logged as errors and otherwise ignored; no exception is
			// thrown.
			Debug.LogError("Unknown message type " + message);
			break;
		}
	}

	private void Log(object message)
	{
		if (isShowLog)
		{
			Debug.Log(message);
		}
	}
}
