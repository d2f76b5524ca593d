/*
 * Lists the message kinds for the TQ device, mostly as REQ_ and RSP_ pairs, and tags many of them
 * with a RemarkAttribute that holds a command text, a response pattern with {n} placeholders, or a
 * short space-separated code. Members take implicit consecutive values counting up from NONE, and
 * only MAX is fixed, so inserting or reordering a member renumbers every member after it. Several
 * members carry no remark text. Some requests also lack an RSP_ partner of the same name or have
 * more than one response member.
 */
namespace HardwareInterface.TQ
{
    public enum IOTYPE
    {
        /// <summary>
        /// NONE is 0, which is also the default value of an unassigned IOTYPE field.
        /// </summary>
        NONE,

		/// <summary>
		/// One request has two response members, and the idle or busy status is told apart by which
		/// member is used rather than by a placeholder.
		/// </summary>
		[RemarkAttribute("REQ_CMD_GET_Control_Recording")]
		REQ_CMD_GET_Control_Recording,
		[RemarkAttribute("CMD_ACK_GET_Control_Recording_IDLE")]
		RSP_CMD_ACK_GET_Control_Recording_IDLE,
		[RemarkAttribute("CMD_ACK_GET_Control_Recording_BUSY")]
		RSP_CMD_ACK_GET_Control_Recording_BUSY,

		[RemarkAttribute("CMD_DISCOVER")]
		REQ_SEARCH_DEVICE,
		/// <summary>
		/// The search response pattern has two placeholders, one after WIFINAME: and one after
		/// SID:, and it closes with END.
		/// </summary>
		[RemarkAttribute("CMD_DISCOVER_CVR:WIFINAME:{0}SID:{1}END")]
		RSP_SEARCH_DEVICE,

		REQ_CONNECT_DEVICE,
        RSP_CONNECT_DEVICE,

		/// <summary>
		/// REQ_CONNECT_STATE has no RSP_CONNECT_STATE; RSP_TIMEOUT_RECONNECT_RESP follows it
		/// instead.
		/// </summary>
		REQ_CONNECT_STATE,

		RSP_TIMEOUT_RECONNECT_RESP,

		REQ_CONNECT_KEEPALIVE,
        RSP_CONNECT_KEEPALIVE,

        REQ_DEVICE_CHECKKEY,
        RSP_DEVICE_CHECKKEY,

		[RemarkAttribute("CMD_GetSD_Capacity")]
		REQ_CHECK_TF_CARD,
		[RemarkAttribute("CMD_GetSD_Capacity:{0} {1}")]
		RSP_CHECK_TF_CARD,

		REQ_START_NET_RECORD_PREVIEW,
        RSP_START_NET_RECORD_PREVIEW,

        REQ_STOP_NET_RECORD_PREVIEW,
        RSP_STOP_NET_RECORD_PREVIEW,

		/// <summary>
		/// The file listing uses REQ_GET_FILE_LIST, REQ_CMD_NEXTFILE, RSP_GET_FILE and
		/// RSP_GETCAMFILE_FINISH, and this enum has no RSP_GET_FILE_LIST member.
		/// </summary>
		[RemarkAttribute("CMD_GETFCAMFILETYPE:{0}")]
		REQ_GET_FILE_LIST,

		[RemarkAttribute("CMD_NEXTFILE")]
		REQ_CMD_NEXTFILE,

		[RemarkAttribute("CMD_GETCAMFILENAME:{0}TYPE:{1}PATH:{2}FORM:{3}SIZE:{4}DAY:{5}TIME:{6}COUNT:{7}END")]
		RSP_GET_FILE,

		[RemarkAttribute("CMD_ACK_GETCAMFILE_FINISH")]
		RSP_GETCAMFILE_FINISH,

		REQ_GET_THUMBNAIL,
        RSP_GET_THUMBNAIL,

		/// <summary>
		/// The delete request fills three placeholders, while its response appends a single value
		/// directly after CMD_DEL.
		/// </summary>
		[RemarkAttribute("CMD_DELFCAMFILENAME:{0}TYPE:{1}FORM:{2}END")]
		REQ_DELETE_FILE,
		[RemarkAttribute("CMD_DEL{0}")]
		RSP_DELETE_FILE,

		REQ_REQUEST_FILE,
        RSP_REQUEST_FILE,

        REQ_REMOVE_TF_CARD,
        RSP_REMOVE_TF_CARD,

        REQ_INSERT_TF_CARD,
        RSP_INSERT_TF_CARD,

		[RemarkAttribute("CMD_ARGSETTINGFormat")]
		REQ_FORMAT_TF_CARD,
		[RemarkAttribute("CMD_GET_ACK_FORMAT_STATUS_{0}")]
		RSP_FORMAT_TF_CARD,

		/// <summary>
		/// The text "0a 00 aa" appears on REQ_SET_VIDEO_MODE, RSP_SET_VIDEO_MODE and
		/// RSP_RECORD_STOP, so that text alone does not pick out one member.
		/// </summary>
		[RemarkAttribute("0a 02 aa")]
		REQ_SET_PHOTO_MODE,
		[RemarkAttribute("00 02 aa")]
		RSP_SET_PHOTO_MODE,

        [RemarkAttribute("CMD_LIVE_STOP")]
        REQ_LIVE_STOP,

        RSP_LIVE_STOP,

		[RemarkAttribute("CMD_Get_Mode_Status")]
		REQ_CAPTURE_STATE,
		[RemarkAttribute("CMD_Get_Mode_Status:{0}")]
        RSP_CAPTURE_STATE,

        REQ_TIME_TAKE_PHOTO,
        RSP_TIME_TAKE_PHOTO,

        REQ_TIME_TAKE_VIDEO,
        RSP_TIME_TAKE_VIDEO,

        REQ_AUTO_TAKE_PHOTO,
        RSP_AUTO_TAKE_PHOTO,

        [RemarkAttribute("CMD_Continuous_Capture")]
        REQ_NOTION_TAKE_PHOTO,
        RSP_NOTION_TAKE_PHOTO,

        [RemarkAttribute("CMD_Control_Photograph")]
		REQ_TAKE_PHOTO,
		[RemarkAttribute("0a 03 aa")]
		RSP_TAKE_PHOTO,

		REQ_TAKE_PIC_SOUND,
        RSP_TAKE_PIC_SOUND,

        REQ_SET_PHOTO_QUALITY,
        RSP_SET_PHOTO_QUALITY,

		[RemarkAttribute("0a 00 aa")]
		REQ_SET_VIDEO_MODE,
		[RemarkAttribute("0a 00 aa")]
		RSP_SET_VIDEO_MODE,

		[RemarkAttribute("CMD_RTSP_TRANS_START")]
		REQ_START_VIDEO_STREAM,
		[RemarkAttribute("CMD_ACK_START_RTSP_LIVE")]
		RSP_START_VIDEO_STREAM,

        REQ_STOP_VIDEO_STREAM,
        RSP_STOP_VIDEO_STREAM,

        REQ_SET_RECORDER_DURATION,
        RSP_SET_RECORDER_DURATION,

		/// <summary>
		/// Setters built on CMD_ARGSETTING add a setting name and one {0} value, as in Time_lapse:,
		/// DateSet:, Exposure: and DataStamp:, and their RSP_ partners carry no text.
		/// </summary>
		[RemarkAttribute("CMD_ARGSETTINGTime_lapse:{0}")]
		REQ_SET_RECORDER_DELAY_TIME,
		RSP_SET_RECORDER_DELAY_TIME,

        REQ_RECORD_ON_OFF,
        RSP_RECORD_ON_OFF,

		/// <summary>
		/// The start and stop requests share one command and differ only in the :on or :off suffix.
		/// </summary>
		[RemarkAttribute("CMD_Control_Recording:on")]
		REQ_RECORD_START,
		[RemarkAttribute("0a 01 aa")]
		RSP_RECORD_START,

		[RemarkAttribute("CMD_Control_Recording:off")]
		REQ_RECORD_STOP,
		[RemarkAttribute("0a 00 aa")]
		RSP_RECORD_STOP,

        REQ_RECORD_TIME,
        RSP_RECORD_TIME,

        REQ_SET_RECORDER_QUALITY,
        RSP_SET_RECORDER_QUALITY,

        REQ_SLOW_RECORD_VEDIO_SIZE,
        RSP_SLOW_RECORD_VEDIO_SIZE,

        REQ_SET_SLOW_GRAPHY,
        RSP_SET_SLOW_GRAPHY,

        /// <summary>
        /// The config response pattern names the same settings that the CMD_ARGSETTING setters
        /// change, such as WhiteBalance, Exposure, DataStamp and RecordAudio.
        /// </summary>
        [RemarkAttribute("CMD_GET_ARGSETTING")]
		REQ_GET_CONFIG,
		[RemarkAttribute("CMD_ACK_GET_ARGSETTINGVideolength:{0}RecordMode:{1}3DNR:{2}ADAS:{3}WhiteBalance:{4}Exposure:{5}MotionDetection:{6}DataStamp:{7}RecordAudio:{8}BootRecord:{9}Language:{0}Frequency:{1}Bright:{2}USBMODE:{3}Time:{3}Version:{4}")]
		RSP_GET_CONFIG,

        [RemarkAttribute("CMD_ARGSETTINGDateSet:{0}")]
		REQ_SYNC_TIME,
		RSP_SYNC_TIME,

		[RemarkAttribute("CMD_ARGSETTINGExposure:{0}")]
		REQ_SET_EXPOSURE,
		RSP_SET_EXPOSURE,

		[RemarkAttribute("CMD_ARGSETTINGWhiteBalance:{0}")]
		REQ_SET_WHITE_BALANCE,
		RSP_SET_WHITE_BALANCE,

        REQ_LED_FREQ,
        RSP_LED_FREQ,

        [RemarkAttribute("CMD_ARGSETTINGRecordAudio:{0}")]
		REQ_SET_MUTE,
		RSP_SET_MUTE,

		[RemarkAttribute("CMD_Control_Volume:{0}")]
		REQ_SET_KEYTONE,
		RSP_SET_KEYTONE,

		[RemarkAttribute("CMD_Get_Bat_capability")]
		REQ_GET_BAT_CAPABILITY,
		[RemarkAttribute("MD_Get_Bat_capability:{0}")]
		RSP_GET_BAT_CAPABILITY,

        REQ_LIST_IMAGE_ROTATION,
        RSP_LIST_IMAGE_ROTATION,

        REQ_LED_ON_OFF,
        RSP_LED_ON_OFF,

        [RemarkAttribute("CMD_ARGSETTINGDataStamp:{0}")]
		REQ_SET_WATERMARK,
		RSP_SET_WATERMARK,

		[RemarkAttribute("CMD_ARGSETTINGRecovery")]
		REQ_FACTORY_RESET,
		RSP_FACTORY_RESET,

        REQ_SET_RECORDER_BITRATE,
        RSP_SET_RECORDER_BITRATE,

        REQ_SCREEN_SLEEP,
        RSP_SCREEN_SLEEP,

        REQ_OFF_LINE,
        RSP_OFF_LINE,

        REQ_GET_IQPARAM,
        RSP_GET_IQPARAM,

		/// <summary>
		/// This text begins with the same CMD_DISCOVER as REQ_SEARCH_DEVICE and adds only a ":{0}"
		/// suffix, so a check on that prefix alone matches both.
		/// </summary>
		[RemarkAttribute("CMD_DISCOVER:{0}")]
		REQ_TURN_OFF_WIFI,
		RSP_TURN_OFF_WIFI,

		[RemarkAttribute("CMD_GETWIFI")]
		REQ_GET_WIFI_PWD,
		[RemarkAttribute("CMD_WIFI_INFOWIFINAME:{0}WIFIPASSWORD:{1}MODE:{3}")]
		RSP_GET_WIFI_PWD,

		[RemarkAttribute("CMD_SETWIFIWIFINAME:{0}PASSWD:{1}")]
		REQ_SET_WIFI_PWD,
		RSP_SET_WIFI_PWD,

		[RemarkAttribute("CMD_Get_version")]
		REQ_FIRMWARE_VERSION,
        RSP_FIRMWARE_VERSION,

		[RemarkAttribute("CMD_OTA_Upload_FileCRC:{0}")]
		REQ_FIRMWARE_UPDATE,
		[RemarkAttribute("CMD_ACK_OTA_Upload_File")]
		RSP_FIRMWARE_UPDATE,

        REQ_RECORD_TO_FULL_DISK,
        RSP_RECORD_TO_FULL_DISK,

        REQ_LOSTVIDEOPACK,
        RSP_LOSTVIDEOPACK,

        /// <summary>
        /// MAX is set explicitly to 65535, the largest unsigned 16-bit value, and sits well above
        /// the implicit values of the members before it.
        /// </summary>
        MAX = 65535,
    }
}
