/*
 * Shared types for Jalvator messaging: file folder kinds, recording trigger kinds, a settings
 * snapshot, a text-message callback shape, and numeric message codes for requests, responses and
 * errors.
 */
using System;

namespace HardwareInterface.Jalvator
{
	public enum JalvatorFileType
	{
		/// <summary>
		/// DCIM is 0, so a default JalvatorFileType means DCIM; NONE = -1 must be set explicitly.
		/// </summary>
		DCIM,
		REC,
		EMERGENCY,
		NONE = -1
	}

	public enum SpecialVideoType
	{
		FixedTime,
		Event,
		Parking,
		/// <summary>
		/// These aliases reuse values 0 to 2, so Normal equals FixedTime, and ToString on such a
		/// value may print either name.
		/// </summary>
		Normal = FixedTime,
		Alarm = Event,
		Monitor = Parking
	}

	/// <summary>
	/// Every setting is held as a string, ports included, so numeric values have to be parsed by
	/// whoever reads them.
	/// </summary>
	[Serializable]
	public struct AllSettings
	{
		public string camera_clock;

		public string video_resolution;

		public string default_setting;

		public string volume;

		public string button_sound;

		public string language;

		public string auto_off_screen;

		public string secure_connection;

		public string recording_setting;

		public string record_audio;

		public string delay_power_off;

		public string flicker;

		public string ev;

		public string stamp;

		public string driver_id;

		public string parking_monitor;

		public string open_light_onoff;

		public string tired_tip;

		public string event_record_sensitivity;

		public string motion_detect;

		public string http_playback_port;

		public string http_download_port;
	}

	public enum ABlocation
	{
		dev,
		local
	}

	public delegate void MessageReceived(string msg);

	public enum JalvatorType
	{
		/// <summary>
		/// Negative members are error results, and most replies equal their request plus 1000, for
		/// example REQ_START_SESSION 257 and RSP_START_SESSION 1257. No member is 0, so a default
		/// JalvatorType has no name.
		/// </summary>
		NO_MORE_SPACE = -17,
		CARD_PROTECTED = -18,
		SYSTEM_BUSY = -21,
		CARD_REMOVED = -30,
		REQ_START_SESSION = 257,
		RSP_START_SESSION = 1257,
		REQ_GET_SINGLE_SETTING = 1,
		RSP_GET_SINGLE_SETTING = 1001,
		REQ_SET_SINGLE_SETTING = 2,
		RSP_SET_SINGLE_SETTING = 1002,
		REQ_GET_All_CURRENT_SETTINGS = 3,
		RSP_GET_All_CURRENT_SETTINGS = 1003,
		REQ_FORMAT = 4,
		RSP_FORMAT = 1004,
		NOTIFICATION = 7,
		REQ_GET_SINGLE_SETTING_OPTIONS = 9,
		RSP_GET_SINGLE_SETTING_OPTIONS = 1009,
		REQ_DEVICE_INFO = 11,
		RSP_DEVICE_INFO = 1011,
		/// <summary>
		/// Shares 1026 with REQ_GET_MEDIAINFO, as its reply shares 2026, so one switch cannot hold
		/// case labels for both names.
		/// </summary>
		REQ_MEDIA_FILE_INFO = 1026,
		RSP_MEDIA_FILE_INFO = 2026,
		REQ_SET_CLIENT_INFO = 261,
		RSP_SET_CLIENT_INFO = 1261,
		REQ_GET_SDCARD_STATE = 264,
		RSP_GET_SDCARD_STATE = 1264,
		REQ_START_VIDEO_STREAM = 513,
		RSP_START_VIDEO_STREAM = 1513,
		REQ_STOP_VIDEO_STREAM = 514,
		RSP_STOP_VIDEO_STREAM = 1514,
		REQ_CAPTURE_VIDEO = 517,
		RSP_CAPTURE_VIDEO = 1517,
		REQ_TAKE_PHOTO = 769,
		RSP_TAKE_PHOTO = 1769,
		REQ_GET_THUMB = 1025,
		RSP_GET_THUMB = 2025,
		REQ_GET_MEDIAINFO = 1026,
		RSP_GET_MEDIAINFO = 2026,
		REQ_DEL_FILE = 1281,
		RSP_DEL_FILE = 2281,
		REQ_LS = 1282,
		RSP_LS = 2282,
		REQ_CD = 1283,
		RSP_CD = 2283,
		REQ_PWD = 1284,
		RSP_PWD = 2284,
		REQ_WIFI_SETTING = 1538,
		RSP_WIFI_SETTING = 2538,
		REQ_APP_HEARTBEAT = 1794,
		RSP_APP_HEARTBEAT = 2794,
		HEARTBEAT = 9999,
		ERROR = -2015,
		None = -2016
	}
}
