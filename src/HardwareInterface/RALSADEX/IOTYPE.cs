/*
 * Gives names to the integer codes of a command protocol. One part is the AW_IOTYPE_USER_IPCAM_*
 * codes, from 0x01FF to 0x3022. Another is the NAT_CMD_* and related codes, from 0xA001 up to
 * 0xF00A. A third part holds small values, from 0 to 35, for event kinds, playback actions, PTZ
 * moves, quality levels, Wi-Fi modes and encryption, record types, environments and video modes.
 * Every member has an explicit value, so declaration order has no effect on the numbers. Many
 * names share one value, so a value seen at run time does not identify one member by itself.
 */
using UnityEngine;

namespace HardwareInterface.RALSADEX
{
    public enum IOTYPE
    {
        /// <summary>
        /// -1 lies outside every other value here, so it cannot collide with a real code. An unset
        /// IOTYPE field defaults to 0 rather than to this member, and 0 belongs to several alias
        /// names such as AW_AVIOCTRL_EVENT_ALL and AW_AVIOCTRL_PTZ_STOP.
        /// </summary>
        IOTYPE_NULL = -1,       // nullability

        /* IPCAM */
        AW_IOTYPE_USER_IPCAM_START			= 0x01FF,
        /// <summary>
        /// START and STOP sit well below the 0x0300 block, at 0x01FF and 0x02FF, and have no
        /// matching response code.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_STOP			= 0x02FF,
        AW_IOTYPE_USER_IPCAM_AUDIOSTART 	= 0x0300,
        AW_IOTYPE_USER_IPCAM_AUDIOSTOP		= 0x0301,
        AW_IOTYPE_USER_IPCAM_AUDIODATA		= 0x0302, // for two way audio

        AW_IOTYPE_USER_IPCAM_SPEAKERSTART	= 0x0350,
        AW_IOTYPE_USER_IPCAM_SPEAKERSTOP	= 0x0351,

        /// <summary>
        /// 0x2004 stands alone outside the 0x03xx request blocks, with no request or response
        /// partner.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_OFF_LINE		= 0x2004,

        /// <summary>
        /// From here most pairs give the response the request code plus one, for example 0x0320 to
        /// 0x0321. Finding a response by adding one works only where the next value is declared as
        /// that pair's response.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_SETSTREAMCTRL_REQ	= 0x0320,
        AW_IOTYPE_USER_IPCAM_SETSTREAMCTRL_RESP	= 0x0321,
        AW_IOTYPE_USER_IPCAM_GETSTREAMCTRL_REQ	= 0x0322,
        AW_IOTYPE_USER_IPCAM_GETSTREAMCTRL_RESP	= 0x0323,

        AW_IOTYPE_USER_IPCAM_SETMOTIONDETECT_REQ	= 0x0324,
        AW_IOTYPE_USER_IPCAM_SETMOTIONDETECT_RESP	= 0x0325,
        AW_IOTYPE_USER_IPCAM_GETMOTIONDETECT_REQ	= 0x0326,
        AW_IOTYPE_USER_IPCAM_GETMOTIONDETECT_RESP	= 0x0327,

        AW_IOTYPE_USER_IPCAM_GETSUPPORTSTREAM_REQ	= 0x0328,
        AW_IOTYPE_USER_IPCAM_GETSUPPORTSTREAM_RESP	= 0x0329,
        AW_IOTYPE_USER_IPCAM_GETAUDIOOUTFORMAT_REQ	= 0x032A,
        AW_IOTYPE_USER_IPCAM_GETAUDIOOUTFORMAT_RESP	= 0x032B,

        /// <summary>
        /// DEVINFO follows the same plus-one pairing, 0x0330 to 0x0331, after a gap left by 0x032C
        /// to 0x032F.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_DEVINFO_REQ	= 0x0330,  // Get device infomation
        AW_IOTYPE_USER_IPCAM_DEVINFO_RESP	= 0x0331,

        AW_IOTYPE_USER_IPCAM_SETPASSWORD_REQ	= 0x0332,
        AW_IOTYPE_USER_IPCAM_SETPASSWORD_RESP	= 0x0333,

        /// <summary>
        /// The Wi-Fi codes fill 0x0340 to 0x0347 without gaps. Each of the eight values is used
        /// once.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_LISTWIFIAP_REQ		= 0x0340,
        AW_IOTYPE_USER_IPCAM_LISTWIFIAP_RESP		= 0x0341,
        AW_IOTYPE_USER_IPCAM_SETWIFI_REQ	= 0x0342,
        AW_IOTYPE_USER_IPCAM_SETWIFI_RESP	= 0x0343,
        AW_IOTYPE_USER_IPCAM_GETWIFI_REQ	= 0x0344,
        AW_IOTYPE_USER_IPCAM_GETWIFI_RESP	= 0x0345,
        AW_IOTYPE_USER_IPCAM_SETWIFI_REQ_2	= 0x0346,
        AW_IOTYPE_USER_IPCAM_GETWIFI_RESP_2	= 0x0347,

        /// <summary>
        /// These two are response codes with no request code declared before them.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_LOSTVIDEOPACK_RESP		= 0x0348,
        AW_IOTYPE_USER_IPCAM_TIMEOUT_RECONNECT_RESP = 0x0349,

        //IPCAM record
        AW_IOTYPE_USER_IPCAM_SETRECORD_REQ			= 0x0310,
        AW_IOTYPE_USER_IPCAM_SETRECORD_RESP		= 0x0311,
        AW_IOTYPE_USER_IPCAM_GETRECORD_REQ			= 0x0312,
        AW_IOTYPE_USER_IPCAM_GETRECORD_RESP		= 0x0313,

        AW_IOTYPE_USER_IPCAM_SETRCD_DURATION_REQ	= 0x0314, //set remote record duration
        AW_IOTYPE_USER_IPCAM_SETRCD_DURATION_RESP	= 0x0315,
        AW_IOTYPE_USER_IPCAM_GETRCD_DURATION_REQ	= 0x0316, //get remote record duration
        AW_IOTYPE_USER_IPCAM_GETRCD_DURATION_RESP	= 0x0317,

        AW_IOTYPE_USER_IPCAM_LISTEVENT_REQ			= 0x0318,
        AW_IOTYPE_USER_IPCAM_LISTEVENT_RESP		= 0x0319,

        /// <summary>
        /// The request name has no _REQ suffix, so matching on name suffixes would miss this pair.
        /// The plus-one rule still holds here, 0x031A to 0x031B.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_RECORD_PLAYCONTROL			= 0x031A,
        AW_IOTYPE_USER_IPCAM_RECORD_PLAYCONTROL_RESP		= 0x031B,

        /// <summary>
        /// Event configuration jumps to the 0x0400 range. GET and SET each keep request plus one,
        /// 0x0400 to 0x0401 and 0x0402 to 0x0403.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_GET_EVENTCONFIG_REQ  = 0x0400,
        AW_IOTYPE_USER_IPCAM_GET_EVENTCONFIG_RESP = 0x0401,
        AW_IOTYPE_USER_IPCAM_SET_EVENTCONFIG_REQ  = 0x0402,
        AW_IOTYPE_USER_IPCAM_SET_EVENTCONFIG_RESP = 0x0403,

        AW_IOTYPE_USER_IPCAM_SET_ENVIRONMENT_REQ = 0x0360,
        AW_IOTYPE_USER_IPCAM_SET_ENVIRONMENT_RESP = 0x0361,
        AW_IOTYPE_USER_IPCAM_GET_ENVIRONMENT_REQ = 0x0362,
        AW_IOTYPE_USER_IPCAM_GET_ENVIRONMENT_RESP = 0x0363,

        AW_IOTYPE_USER_IPCAM_SET_VIDEOMODE_REQ = 0x0370,
        AW_IOTYPE_USER_IPCAM_SET_VIDEOMODE_RESP = 0x0371,
        AW_IOTYPE_USER_IPCAM_GET_VIDEOMODE_REQ = 0x0372,
        AW_IOTYPE_USER_IPCAM_GET_VIDEOMODE_RESP = 0x0373,

        /// <summary>
        /// Formatting storage, at 0x0380 to 0x0381, is separate from the NAT_CMD_FORMAT_TF_CARD
        /// pair at 0xA01F to 0xA020.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_FORMATEXTSTORAGE_REQ = 0x0380,
        AW_IOTYPE_USER_IPCAM_FORMATEXTSTORAGE_RESP = 0x0381,

        //for PTZ
        AW_IOTYPE_USER_IPCAM_PTZ_COMMAND  = 0x1001,

        // report events
        AW_IOTYPE_USER_IPCAM_EVENT_REPORT  = 0x1FFF,

        /// <summary>
        /// 0x1002 is declared after 0x1FFF. The numbers do not follow the order of the lines.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_RECEIVE_FIRST_IFRAME	= 0x1002,

        // for PlayBack read buffer info
        AW_IOTYPE_USER_IPCAM_GET_FLOWINFO_REQ = 0x0390,
        AW_IOTYPE_USER_IPCAM_GET_FLOWINFO_RESP = 0x0391,
        /// <summary>
        /// This is a third code after the GET_FLOWINFO request and response, and it has no partner
        /// of its own.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_CURRENT_FLOWINFO = 0x0392,

        /// <summary>
        /// The timezone GET pair uses 0x03A0 to 0x03A1 and the SET pair uses 0x03B0 to 0x03B1. Each
        /// group of sixteen holds only two values.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_GET_TIMEZONE_REQ = 0x03A0,
        AW_IOTYPE_USER_IPCAM_GET_TIMEZONE_RESP = 0x03A1,
        AW_IOTYPE_USER_IPCAM_SET_TIMEZONE_REQ = 0x03B0,
        AW_IOTYPE_USER_IPCAM_SET_TIMEZONE_RESP = 0x03B1,

        //for login connect
        AW_IOTYPE_USER_IPCAM_CONNECT_SUCESS = 0x3001,
        /// <summary>
        /// 0x3001 to 0x3003 are result codes with no request code. 0x3022 is next to
        /// AW_IOTYPE_USER_IPCAM_POST_FILE_RESULT at 0x3021, which is declared much further down.
        /// </summary>
        AW_IOTYPE_USER_IPCAM_CONNECT_FAILED = 0x3002,//password false
        AW_IOTYPE_USER_IPCAM_CONNECT_FAILED_TOO_MANY_CLIENTS = 0x3003,
        AW_IOTYPE_USER_IPCAM_SEARCH_DEVICE  = 0x3022,

        //ALARM
        AW_AVIOCTRL_EVENT_ALL		 = 0,
        AW_AVIOCTRL_EVENT_MOTIONDECT     = 1,
        AW_AVIOCTRL_EVENT_VIDEOLOST      = 2,
        AW_AVIOCTRL_EVENT_IOALARM        = 3,
        AW_AVIOCTRL_EVENT_MOTIONPASS     = 4,
        AW_AVIOCTRL_EVENT_VIDEORESUME    = 5,
        AW_AVIOCTRL_EVENT_IOALARMPASS    = 6,
        /// <summary>
        /// 0x10 is 16, the same value as AW_AVIOCTRL_RECORD_PLAY_START and
        /// AW_AVIOCTRL_PTZ_MENU_OPEN.
        /// </summary>
        AW_AVIOCTRL_EVENT_EXPT_REBOOT    = 0x10,
        AW_AVIOCTRL_EVENT_SDFAULT        = 0x11,

        //RECORD PLAY CONTROL
        AW_AVIOCTRL_RECORD_PLAY_PAUSE    = 0,
        AW_AVIOCTRL_RECORD_PLAY_STOP     = 1,
        AW_AVIOCTRL_RECORD_PLAY_STEPFORWARD    = 2,
        AW_AVIOCTRL_RECORD_PLAY_STEPBACKWARD   = 3,
        AW_AVIOCTRL_RECORD_PLAY_FORWARD        = 4,
        AW_AVIOCTRL_RECORD_PLAY_BACKWARD       = 5,
        AW_AVIOCTRL_RECORD_PLAY_SEEKTIME       = 6,
        AW_AVIOCTRL_RECORD_PLAY_END            = 7,
        /// <summary>
        /// This value breaks the 0 to 7 run of playback actions above it, and it equals
        /// AW_AVIOCTRL_EVENT_EXPT_REBOOT at 16.
        /// </summary>
        AW_AVIOCTRL_RECORD_PLAY_START        = 0x10,

        //PTZ
        AW_AVIOCTRL_PTZ_STOP       = 0,
        AW_AVIOCTRL_PTZ_UP         = 1,
        AW_AVIOCTRL_PTZ_DOWN       = 2,
        AW_AVIOCTRL_PTZ_LEFT       = 3,
        AW_AVIOCTRL_PTZ_LEFT_UP         = 4,
        AW_AVIOCTRL_PTZ_LEFT_DOWN       = 5,
        AW_AVIOCTRL_PTZ_RIGHT           = 6,
        AW_AVIOCTRL_PTZ_RIGHT_UP        = 7,
        AW_AVIOCTRL_PTZ_RIGHT_DOWN      = 8,
        AW_AVIOCTRL_PTZ_AUTO            = 9,
        AW_AVIOCTRL_PTZ_SET_POINT       = 10,
        AW_AVIOCTRL_PTZ_CLEAR_POINT     = 11,
        AW_AVIOCTRL_PTZ_GOTO_POINT      = 12,
        AW_AVIOCTRL_PTZ_SET_MODE_START   = 13,
        AW_AVIOCTRL_PTZ_SET_MODE_STOP    = 14,
        AW_AVIOCTRL_PTZ_MODE_RUN         = 15,
        AW_AVIOCTRL_PTZ_MENU_OPEN        = 16,
        AW_AVIOCTRL_PTZ_MENU_EXIT        = 17,
        AW_AVIOCTRL_PTZ_MENU_ENTER       = 18,
        AW_AVIOCTRL_PTZ_FLIP             = 19,
        AW_AVIOCTRL_PTZ_START            = 20,
        AW_AVIOCTRL_LENS_APERTURE_OPEN   = 21,
        AW_AVIOCTRL_LENS_APERTURE_CLOSE  = 22,
        AW_AVIOCTRL_LENS_ZOOM_IN         = 23,
        AW_AVIOCTRL_LENS_ZOOM_OUT        = 24,
        AW_AVIOCTRL_LENS_FOCAL_NEAR      = 25,
        AW_AVIOCTRL_LENS_FOCAL_FAR       = 26,
        AW_AVIOCTRL_AUTO_PAN_SPEED       = 27,
        AW_AVIOCTRL_AUTO_PAN_LIMIT       = 28,
        AW_AVIOCTRL_AUTO_PAN_START       = 29,
        AW_AVIOCTRL_PATTERN_START        = 30,
        AW_AVIOCTRL_PATTERN_STOP         = 31,
        AW_AVIOCTRL_PATTERN_RUN          = 32,
        AW_AVIOCTRL_SET_AUX              = 33,
        AW_AVIOCTRL_CLEAR_AUX            = 34,
        AW_AVIOCTRL_MOTOR_RESET_POSITION = 35,

        //VIDEO QUALITY
        AW_AVIOCTRL_QUALITY_UNKNOWN    = 0,
        AW_AVIOCTRL_QUALITY_MAX        = 1,
        AW_AVIOCTRL_QUALITY_HIGH       = 2,
        AW_AVIOCTRL_QUALITY_MIDDLE     = 3,
        AW_AVIOCTRL_QUALITY_LOW        = 4,
        AW_AVIOCTRL_QUALITY_MIN        = 5,

        //IPCAM WIFI

        AW_AVIOTC_WIFIAPMODE_ADHOC    = 0,
        AW_AVIOTC_WIFIAPMODE_MANAGED  = 1,

        AW_AVIOTC_WIFIAPENC_INVALID    = 0,
        AW_AVIOTC_WIFIAPENC_NONE       = 1,
        AW_AVIOTC_WIFIAPENC_WEP        = 2,
        AW_AVIOTC_WIFIAPENC_WPA_TKIP   = 3,
        AW_AVIOTC_WIFIAPENC_WPA_AES    = 4,
        AW_AVIOTC_WIFIAPENC_WPA2_TKIP  = 5,
        AW_AVIOTC_WIFIAPENC_WPA2_AES   = 6,
        AW_AVIOTC_WIFIAPENC_WPA_PSK_TKIP = 7,
        AW_AVIOTC_WIFIAPENC_WPA_PSK_AES  = 8,
        AW_AVIOTC_WIFIAPENC_WPA2_PSK_TKIP= 9,
        AW_AVIOTC_WIFIAPENC_WPA2_PSK_AES = 10,

        // IPCAM record
        AW_AVIOTC_RECORDTYPE_OFF       = 0,
        AW_AVIOTC_RECORDTYPE_FULLTIME  = 1,
        AW_AVIOTC_RECORDTYPE_ALAM      = 2,
        AW_AVIOTC_RECORDTYPE_MANUAL    = 3,

        // environment
        AW_AVIOCTRL_ENVIRONMENT_INDOOR_50HZ = 0,
        AW_AVIOCTRL_ENVIRONMENT_INDOOR_60HZ = 1,
        AW_AVIOCTRL_ENVIRONMENT_OUTDOOR = 2,
        AW_AVIOCTRL_ENVIRONMENT_NIGHT = 3,

        //video mode
        AW_AVIOCTRL_VIDEOMODE_NORMAL = 0,
        AW_AVIOCTRL_VIDEOMODE_FLIP = 1,
        AW_AVIOCTRL_VIDEOMODE_MIRROR = 2,
        AW_AVIOCTRL_VIDEOMODE_FLIP_MIRROR = 3,

        // for post file result
        AW_IOTYPE_USER_IPCAM_POST_FILE_RESULT = 0x3021,
        //////////////////////////////
        //  网络导航仪协议附加
        //////////////////////////////
        NAT_CMD_SET_RECORDER_QUALITY = 0xA001, /**< 设置录像质量 */
        /// <summary>
        /// In this block the plus-one pairing returns at an odd base, for example 0xA001 to 0xA002
        /// and 0xA003 to 0xA004.
        /// </summary>
        NAT_CMD_SET_RECORDER_QUALITY_RESP = 0xA002, /**< 设置录像质量回应 */
        NAT_CMD_SET_RECORDER_DURATION = 0xA003, /**< 设置分段时长 */
        NAT_CMD_SET_RECORDER_DURATION_RESP = 0xA004, /**< 设置分段时长回应 */
        NAT_CMD_SET_PHOTO_QUALITY = 0xA005,     /**< 设置单拍质量 */
        NAT_CMD_SET_PHOTO_QUALITY_RESP = 0xA006, /**< 设置单拍质量回应*/
        NAT_CMD_SET_WHITE_BALANCE   = 0xA007,    /**< 设置白平衡模式 */
        NAT_CMD_SET_WHITE_BALANCE_RESP = 0xA008, /**< 设置白平衡模式回应 */
        NAT_CMD_SET_EXPOSURE   = 0xA009,         /**< 设置曝光模式 */
        NAT_CMD_SET_EXPOSURE_RESP   = 0xA00A,    /**< 设置曝光模式回应 */
        NAT_CMD_SET_BOOT_RECORDER = 0xA00B,      /**< 设置开机自动录像 */
        NAT_CMD_SET_BOOT_RECORDER_RESP = 0xA00C, /**< 设置开机自动录像回应 */
        NAT_CMD_SET_MUTE   = 0xA00D,             /**< 设置是否关闭音效 */
        NAT_CMD_SET_MUTE_RESP   = 0xA00E,        /**< 设置是否关闭音效回应 */
        /// <summary>
        /// Sharing 0xA00D with NAT_CMD_SET_MUTE means a switch cannot have both names as case
        /// labels. Converting the value back to a name may give either one.
        /// </summary>
        NAT_SET_KEYTONE = 0xA00D,             /**< 设置/关闭提示音，与NAT_CMD_SET_MUTE可复用 */
        NAT_SET_KEYTONE_RESP = 0xA00E,        /**< 设置/关闭提示音回应，与NAT_CMD_SET_MUTE_RESP可复用 */
        NAT_CMD_SET_REAR_VIEW_MIRROR = 0xA00F, /**< 设置倒车影像 */
        NAT_CMD_SET_REAR_VIEW_MIRROR_RESP = 0xA010, /**< 设置倒车影像回应 */
        NAT_CMD_SET_TIME   = 0xA011,                /**< 设置系统日期 */
        NAT_CMD_SET_TIME_RESP   = 0xA012,           /**< 设置系统日期回应 */
        NAT_CMD_SET_LANGUAGE = 0xA013,              /**< 设置系统语言 */
        NAT_CMD_SET_LANGUAGE_RESP = 0xA014,         /**< 设置系统语言回应 */
        NAT_CMD_SET_SMART_DETECT = 0xA015,          /**< 设置智能侦测 */
        NAT_CMD_SET_SMART_DETECT_RESP = 0xA016,     //已废弃
        NAT_CMD_SET_LANE_LINE_CALIBRATION = 0xA017, /**< 设置车道线校准开关 */
        NAT_CMD_SET_LANE_LINE_CALIBRATION_RESP = 0xA018, //已废弃
        NAT_CMD_SET_IMPACT_SENSITIVITY = 0xA019,    /**< 设置撞击敏感度 */
        NAT_CMD_SET_IMPACT_SENSITIVITY_RESP = 0xA01A, //已废弃
        NAT_CMD_SET_MOTION_DETECT = 0xA01B,           /**< 设置移动侦测 */
        NAT_CMD_SET_MOTION_DETECT_RESP = 0xA01C,      /**< 设置移动侦测回应 */
        NAT_CMD_SET_WATERMARK  = 0xA01D,              /**< 设置水印开关 */
        NAT_CMD_SET_WATERMARK_RESP = 0xA01E,          /**< 设置水印开关回应 */
        NAT_CMD_FORMAT_TF_CARD = 0xA01F,              /**< 格式化TF卡 */
        NAT_CMD_FORMAT_TF_CARD_RESP = 0xA020,         /**< 格式化TF卡回应 */
        NAT_CMD_SCREEN_SLEEP = 0xA021,                /**< 设置屏幕休眠 */
        NAT_CMD_SCREEN_SLEEP_RESP = 0xA022,           /**< 设置屏幕休眠回应 */
        NAT_CMD_PLAY_RECORDER = 0xA023,               /**< 播放录像 */
        NAT_CMD_PLAY_RECORDER_RESP = 0xA024,          /**< 播放录像回应 */
        NAT_CMD_GET_FILE_LIST = 0xA025,               /**< 获取文件列表 */
        NAT_CMD_GET_FILE_LIST_RESP = 0xA026,          /**< 获取文件列表回应 */
        NAT_CMD_REQUEST_FILE = 0xA027,                /**< 请求录像文件 */
        NAT_CMD_REQUEST_FILE_RESP = 0xA028,           /**< 请求录像文件回应 */
        /// <summary>
        /// This code has no response, so after it the request codes become even, starting with
        /// 0xA02A to 0xA02B. Code that relies on even or odd values would misread the pairs from
        /// here on.
        /// </summary>
        NAT_CMD_REQUEST_FILE_FINISH = 0xA029,         /**< 取得录像文件完成 */
        NAT_CMD_CHECK_TF_CARD = 0xA02A,               /**< 检测TF卡信息 */
        NAT_CMD_CHECK_TF_CARD_RESP = 0xA02B,          /**< 检测TF卡信息回应 */
        NAT_CMD_DELETE_FILE = 0xA02C,                 /**< 删除指定文件 */
        NAT_CMD_DELETE_FILE_RESP = 0xA02D,            /**< 删除指定文件回应 */
        NAT_CMD_RECORD_CTL = 0xA02E,                  /**< 录像升级/下载控制 */
        NAT_CMD_RECORD_CTL_RESP = 0xA02F,             /**< 录像升级/下载控制回应 */
        /// <summary>
        /// 0xA030 and 0xA031 are each a single code with no response. The next pair starts again at
        /// 0xA032.
        /// </summary>
        NAT_CMD_TURN_OFF_WIFI = 0xA030,               /**< 关闭WIFI */
        NAT_CMD_SET_WIFI_PWD = 0xA031,                /**< 设置wifi密码 */
        NAT_CMD_SET_SYNC_FILE = 0xA032,               /**< 设置保存视频文件是否立即同步 */
        NAT_CMD_SET_SYNC_FILE_RESP = 0xA033,          /**< 设置保存视频文件是否立即同步回应 */
        NAT_CMD_GET_CONFIG = 0xA034,                  /**< 获取各种配置 */
        NAT_CMD_GET_CONFIG_RESP = 0xA035,             /**< 获取各种配置回应 */
        NAT_CMD_CHANGE_CAM = 0xA036,                  /**< 使用不同的摄像头 */
        NAT_CMD_CHANGE_CAM_RESP = 0xA037,             /**< 使用不同的摄像头回应 */
        NAT_CMD_TAKE_PHOTO = 0xA038,                  /**< 拍照 */
        NAT_CMD_TAKE_PHOTO_RESP = 0xA039,             /**< 拍照回应 */
        NAT_CMD_RECORD_ON_OFF = 0xA03A,               /**< 开启/关闭摄像录像 */
        NAT_CMD_RECORD_ON_OFF_RESP = 0xA03B,          /**< 开启/关闭摄像录像回应 */
        NAT_CMD_SET_VIDEO_SIZE = 0xA03C,              /**< 设置分辨率大小 */
        /// <summary>
        /// The response is suffixed _ACK instead of _RESP, but it is still request plus one, 0xA03C
        /// to 0xA03D.
        /// </summary>
        NAT_CMD_SET_VIDEO_SIZE_ACK = 0xA03D,          /**< 设置分辨率大小回应 */
        NAT_CMD_NET_CONNECT_STATE = 0xA03E,           /**< 网络连接状态 */
        NAT_CMD_NET_CONNECT_STATE_RESP = 0xA03F,      /**< 网络连接状态回应 */
        /// <summary>
        /// A response with no request code. 0xA041 has no name, and the next request starts at
        /// 0xA042.
        /// </summary>
        NAT_CMD_NET_SOS_RESP = 0xA040,                /**< 网络SOS请求 */
        NAT_CMD_SET_RECORDER_BITRATE = 0xA042,   /*< 设置录像bitrate */
        NAT_CMD_SET_RECORDER_BITRATE_RESP = 0xA043,   /*< 设置录像bitrate回应 */
        NAT_CMD_SET_RECORDER_DELAY_TIME = 0xA044,   /*< 录像延时时间设置 */
        NAT_CMD_SET_RECORDER_DELAY_TIME_RESP = 0xA045,   /*< 录像延时时间设置回应 */
        NAT_CMD_SET_SLOW_GRAPHY = 0xA046,   /*< 慢动作录像开关设置 */
        NAT_CMD_SET_SLOW_GRAPHY_RESP = 0xA047,   /*< 慢动作录像开关设置回应 */
        NAT_CMD_GET_THUMBNAIL = 0xA048,   /*< 获取缩略图 */
        NAT_CMD_GET_THUMBNAIL_RESP = 0xA049,   /*< 获取缩略图回应 */
        NAT_CMD_SLOW_RECORD_VEDIO_SIZE = 0xA04A,   /*< 慢动作录像分辨率大小 */
        NAT_CMD_SLOW_RECORD_VEDIO_SIZE_RESP = 0xA04B,   /*< 慢动作录像分辨率大小回应 */
        NAT_CMD_TIME_TAKE_PHOTO = 0xA04C,     /**< 定时拍照 */
        NAT_CMD_TIME_TAKE_PHOTO_RESP = 0xA04D,     /**< 定时拍照回应 */
        NAT_CMD_AUTO_TIME_TAKE_PHOTO = 0xA04E,     /**< 自动定时拍照 */
        NAT_CMD_AUTO_TIME_TAKE_PHOTO_RESP = 0xA04F,     /**< 自动定时拍照回应 */
        NAT_CMD_LED_FREQ = 0xA050,     /**< LED灯频率设置 */
        NAT_CMD_LED_FREQ_RESP = 0xA051,     /**< LED灯频率设置回应 */
        NAT_CMD_LED_ON_OFF = 0xA052,     /**< 指示灯控制 */
        NAT_CMD_LED_ON_OFF_RESP = 0xA053,     /**< 指示灯控制回应 */
        NAT_CMD_FACTORY_RESET = 0xA054,     /**< 恢复出厂设置 */
        NAT_CMD_FACTORY_RESET_RESP = 0xA055,     /**< 恢复出厂设置回应 */
        NAT_CMD_LIST_IMAGE_ROTATION = 0xA056,     /**< 获取图像旋转角度 */
        NAT_CMD_LIST_IMAGE_ROTATION_RESP = 0xA057,     /**< 获取图像旋转角度回应 */
        //里程碑拍照
        NAT_CMD_NOTION_TAKE_PHOTO = 0xA058, /**< 里程碑拍照 */
        NAT_CMD_NOTION_TAKE_PHOTO_RESP = 0xA059, /**< 里程碑拍照回应 */
        /// <summary>
        /// 0xA05A and 0xA05B are separate one-way codes, not a request and its response.
        /// </summary>
        NAT_CMD_INSERT_TF_CARD = 0xA05A, /**< 内存卡插入设备端提示（智能手环） */
        NAT_CMD_REMOVE_TF_CARD = 0xA05B, /**< 内存卡拔出设备端提示（智能手环） */

        //视频录制分辩率大小设置
        //分辩率策略，
        //比如说常规视频录制分辩率的为1920X1080,如果需要进行分辩率修改，可以向硬件端发送指令进行调整
        //硬件需保存调整大小，当手机崩溃进行重连接时也用该分辩率进行录制
        //但硬件在进行恢复出缺省设置是要恢复为1920X1080
        NAT_CMD_STOP_NET_RECORD_PREVIEW	 = 0xA05C,  //停止线上录制，并返回线上回应
        /// <summary>
        /// STOP takes 0xA05C to 0xA05D and START takes 0xA05E to 0xA05F, so each has its own
        /// response.
        /// </summary>
        NAT_CMD_STOP_NET_RECORD_PREVIEW_RESP = 0xA05D,
        NAT_CMD_START_NET_RECORD_PREVIEW	 = 0xA05E, //开启一路线上录制，并返回线上回应
        NAT_CMD_START_NET_RECORD_PREVIEW_RESP = 0xA05F,

        NAT_CMD_MOTION_TAKE_PHOTO_FINISH = 0xA060, //运动侦测链接拍照完成

        //SVR开始
        NAT_CMD_RECORD_TO_FULL_DISK = 0xA061,
        NAT_CMD_UPDATE_CDR = 0xA062, // 发送录制内容描述
        NAT_CMD_UPDATE_CDR_RESP = 0xA063, //UPDATE回应
        NAT_CMD_TAKE_PIC_SOUND = 0xA064,// 单拍/移动侦测时拍照时是否有声音
        //SVR结束

        //GET CHIP ID
        NAT_CMD_GET_CHIPID = 0xF001,
        NAT_CMD_GET_CHIPID_RESP = 0xF002,

        //请求IQ参数
        NAT_CMD_GET_IQPARAM = 0xF003,
        NAT_CMD_GET_IQPARAM_RESP = 0xF004,

        //录制控制
        NAT_CMD_REQ_RECORD_START = 0xF005,
        NAT_CMD_REQ_RECORD_STOP = 0xF006,

        //代驾问题
        REQ_SET_VIDEO_MODE = 0xF007,                               /* 设置视频模式 */
        RSP_SET_VIDEO_MODE = 0xF008,                               /* 设置视频模式回应 */
        REQ_SET_PHOTO_MODE = 0xF009,                               /* 设置拍照模式 */
        RSP_SET_PHOTO_MODE = 0xF00A,                               /* 设置拍照模式回应 */
        /// <summary>
        /// 0xFFFF is 65535, the largest unsigned 16-bit value, and every other member is below it,
        /// the highest being 0xF00A. An unchecked cast of IOTYPE_NULL to ushort also gives 0xFFFF.
        /// </summary>
        MAX = 0xffff
    };

}
