/*
 * Managed declarations of FFmpeg native types: a size_t wrapper, a struct of timestamp and
 * duration counters, and a three-state link initialization enum.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace FFmpeg.AutoGen
{
	[StructLayout(LayoutKind.Sequential)]
	public struct size_t
	{
		/// <summary>
		/// A 32-bit uint, so the wrapper stays four bytes whatever the process pointer size.
		/// </summary>
		public uint value;
	}

	public struct info
	{
		public long last_dts;

		public long duration_gcd;

		public int duration_count;

		public long rfps_duration_sum;

		public IntPtr duration_error;

		public long codec_info_duration;

		public long codec_info_duration_fields;

		public int found_decoder;

		public long last_duration;

		public long fps_first_dts;

		public int fps_first_dts_idx;

		public long fps_last_dts;

		public int fps_last_dts_idx;
	}

	public enum init_state
	{
		AVLINK_UNINIT,
		AVLINK_STARTINIT,
		AVLINK_INIT
	}
}
