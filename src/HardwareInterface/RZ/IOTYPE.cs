/*
 * Lists the RZ camera's commands. Through Remark attributes, each carries its command text and an
 * IOCMDTYPE that picks how it is sent; {0} and {1} in the text are filled with String.Format-style
 * arguments. Every request value listed is odd.
 */
namespace HardwareInterface.RZ
{
    // How a command travels: sent lowercased as cmd_type; "<name>IOMsg" is the class that builds it.
    public enum IOCMDTYPE
    {
        NONE,

        INIT,

        KEEPALIVE,

        SETPROP,

        GETPROP,

        ACTION,

        /// <summary>
        /// Used by REQ_GET_FILE_LIST, whose cmd text is empty.
        /// </summary>
        GETFILELIST,

        PAIRING
    }

    // The value is sent as cmdseq and a reply maps back as cmdseq + 1, so every RSP_X is REQ_X + 1.
    // Values are those of the same commands in USB.IOTYPE (same camera family); the firmware-update pair follows them.
    public enum IOTYPE
    {
        /// <summary>
        /// Zero, which is also the default value of an unset IOTYPE field.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// The keepalive and config requests give only a cmdType and no cmd text.
        /// </summary>
        [Remark(cmdType: IOCMDTYPE.KEEPALIVE)]
        REQ_CONNECT_KEEPALIVE = 7,
        RSP_CONNECT_KEEPALIVE = 8,

        [Remark(cmd: "status.camera.capacity", cmdType: IOCMDTYPE.GETPROP)]
        REQ_CHECK_TF_CARD = 11,
        RSP_CHECK_TF_CARD = 12,

        [Remark(cmd: "", cmdType: IOCMDTYPE.GETFILELIST)]
        REQ_GET_FILE_LIST = 17,
        RSP_GET_FILE_LIST = 18,

        /// <summary>
        /// Entries without a Remark, such as this one, the RTSP pair and the firmware-update pair,
        /// carry no cmd text or cmdType here.
        /// </summary>
        REQ_GET_THUMBNAIL = 19,
        RSP_GET_THUMBNAIL = 20,

        /// <summary>
        /// The two placeholders are filled in order; for example, arguments a and b give
        /// action.file.delete:select;;a;;b;.
        /// </summary>
        [Remark(cmd: "action.file.delete:select;;{0};;{1};", cmdType: IOCMDTYPE.ACTION)]
        REQ_DELETE_FILE = 21,
        RSP_DELETE_FILE = 22,

        [Remark(cmd: "action.setup.format:on", cmdType: IOCMDTYPE.ACTION)]
        REQ_FORMAT_TF_CARD = 29,
        RSP_FORMAT_TF_CARD = 30,

        [Remark(cmd: "current.mode:Photo", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_PHOTO_MODE = 31,
        RSP_SET_PHOTO_MODE = 32,

        [Remark(cmd: "action.shutter.press:photo#camera:0", cmdType: IOCMDTYPE.ACTION)]
        REQ_TAKE_PHOTO = 39,
        RSP_TAKE_PHOTO = 40,

        /// <summary>
        /// The resolution argument replaces {0}, for example photo.resolution:X for argument X.
        /// </summary>
        [Remark(cmd: "photo.resolution:{0}", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_PHOTO_QUALITY = 43,
        RSP_SET_PHOTO_QUALITY = 44,

        [Remark(cmd: "current.mode:Video", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_VIDEO_MODE = 45,
        RSP_SET_VIDEO_MODE = 46,

        [Remark(cmd: "action.shutter.press:start", cmdType: IOCMDTYPE.ACTION)]
        REQ_RECORD_START = 59,
        RSP_RECORD_START = 60,

        [Remark(cmd: "action.shutter.press:stop", cmdType: IOCMDTYPE.ACTION)]
        REQ_RECORD_STOP = 61,
        RSP_RECORD_STOP = 62,

        [Remark(cmd: "status.camera.recordtime", cmdType: IOCMDTYPE.ACTION)]
        REQ_RECORD_TIME = 63,
        RSP_RECORD_TIME = 64,

        REQ_RTSP_START = 65,
        RSP_RTSP_START = 66,

        REQ_RTSP_STOP = 67,
        RSP_RTSP_STOP = 68,

        [Remark(cmd: "video.resolution:{0}", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_RECORDER_QUALITY = 69,
        RSP_SET_RECORDER_QUALITY = 70,

        [Remark(cmdType: IOCMDTYPE.INIT)]
        REQ_GET_CONFIG = 75,
        RSP_GET_CONFIG = 76,

        [Remark(cmd: "action.setup.reset:on", cmdType: IOCMDTYPE.ACTION)]
        REQ_FACTORY_RESET = 93,
        RSP_FACTORY_RESET = 94,

        [Remark(cmd: "status.camera.version:0", cmdType: IOCMDTYPE.ACTION)]
        REQ_FIRMWARE_VERSION = 105,
        RSP_FIRMWARE_VERSION = 106,

        REQ_FIRMWARE_UPDATE = 111,
        RSP_FIRMWARE_UPDATE = 112,

        MAX = 65535
    }
}
