namespace HardwareInterface.YJ
{
    /// <summary>
    /// Same categories and order as the cable-link IOCMDTYPE; values are positional, so both must
    /// change together.
    /// </summary>
    public enum IOCMDTYPE
    {
        NONE,

        INIT,

        KEEPALIVE,

        SETPROP,

        GETPROP,

        ACTION,

        GETFILELIST,

        PAIRING
    }

    /// <summary>
    /// Differs from the cable-link set by adding timer photo, record status, video exposure, WDR,
    /// key tone and time sync commands with their own keys.
    /// </summary>
    public enum IOTYPE
    {
        NONE,

        /// <summary>
        /// 搜索设备
        /// </summary>
        REQ_SEARCH_DEVICE,
        RSP_SEARCH_DEVICE,

        /// <summary>
        /// 连接设备
        /// </summary>
        REQ_CONNECT_DEVICE,
        RSP_CONNECT_DEVICE,

        /// <summary>
        /// 连接状态
        /// </summary>
        REQ_CONNECT_STATE,
        RSP_TIMEOUT_RECONNECT_RESP,

        /// <summary>
        /// 连接保活
        /// </summary>
        [Remark(cmdType: IOCMDTYPE.KEEPALIVE)]
        REQ_CONNECT_KEEPALIVE,
        RSP_CONNECT_KEEPALIVE,

        /// <summary>
        /// 设备密码检查
        /// </summary>
        REQ_DEVICE_CHECKKEY,
        RSP_DEVICE_CHECKKEY,

        /// <summary>
        /// 检查sd卡
        /// </summary>
        [Remark(cmd: "status.camera.capacity", cmdType: IOCMDTYPE.GETPROP)]
        REQ_CHECK_TF_CARD,
        RSP_CHECK_TF_CARD,

        /// <summary>
        /// 启动rtsl通道
        /// </summary>
        REQ_START_NET_RECORD_PREVIEW,
        RSP_START_NET_RECORD_PREVIEW,

        /// <summary>
        /// 停止rtsp通道
        /// </summary>
        REQ_STOP_NET_RECORD_PREVIEW,
        RSP_STOP_NET_RECORD_PREVIEW,

        /// <summary>
        /// 获取文件列表
        /// </summary>
        [Remark(cmd: "", cmdType: IOCMDTYPE.GETFILELIST)]
        REQ_GET_FILE_LIST,
        RSP_GET_FILE_LIST,

        /// <summary>
        /// 获取单个文件
        /// </summary>
        REQ_GET_THUMBNAIL,
        RSP_GET_THUMBNAIL,

        /// <summary>
        /// 删除文件
        /// </summary>
        [Remark(cmd: "action.file.delete:select;;{0};;{1};", cmdType: IOCMDTYPE.ACTION)]
        REQ_DELETE_FILE,
        RSP_DELETE_FILE,

        REQ_REQUEST_FILE,
        RSP_REQUEST_FILE,

        /// <summary>
        /// 拔sd卡
        /// </summary>
        REQ_REMOVE_TF_CARD,
        RSP_REMOVE_TF_CARD,

        /// <summary>
        /// 插sd卡
        /// </summary>
        REQ_INSERT_TF_CARD,
        RSP_INSERT_TF_CARD,

        /// <summary>
        /// 格式化
        /// </summary>
        [Remark(cmd: "action.setup.format:on", cmdType: IOCMDTYPE.ACTION)]
        REQ_FORMAT_TF_CARD,
        RSP_FORMAT_TF_CARD,

        /// <summary>
        /// 设置拍照模式
        /// </summary>
        [Remark(cmd: "current.mode:Photo", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_PHOTO_MODE,
        RSP_SET_PHOTO_MODE,

        /// <summary>
        /// 定时拍照
        /// </summary>
        [Remark(cmd: "photo.modetimer:{0}", cmdType: IOCMDTYPE.SETPROP)]
        REQ_TIME_TAKE_PHOTO,
        RSP_TIME_TAKE_PHOTO,

        /// <summary>
        /// 自动拍照
        /// </summary>
        REQ_AUTO_TAKE_PHOTO,
        RSP_AUTO_TAKE_PHOTO,

        /// <summary>
        /// 提醒拍照
        /// </summary>
        REQ_NOTION_TAKE_PHOTO,
        RSP_NOTION_TAKE_PHOTO,

        /// <summary>
        /// 拍照
        /// </summary>
        [Remark(cmd: "action.shutter.press:photo#camera:0", cmdType: IOCMDTYPE.ACTION)]
        REQ_TAKE_PHOTO,
        RSP_TAKE_PHOTO,

        /// <summary>
        /// 拍照带声音
        /// </summary>
        REQ_TAKE_PIC_SOUND,
        RSP_TAKE_PIC_SOUND,

        /// <summary>
        /// 设置拍照分辨率
        /// </summary>
        [Remark(cmd: "photo.resolution:{0}", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_PHOTO_QUALITY,
        RSP_SET_PHOTO_QUALITY,

        /// <summary>
        /// 设置录像模式
        /// </summary>
        [Remark(cmd: "current.mode:Video", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_VIDEO_MODE,
        RSP_SET_VIDEO_MODE,

        /// <summary>
        /// 请求预览视频
        /// </summary>
        REQ_START_VIDEO_STREAM,
        RSP_START_VIDEO_STREAM,

        /// <summary>
        /// 请求停止预览视频
        /// </summary>
        REQ_STOP_VIDEO_STREAM,
        RSP_STOP_VIDEO_STREAM,

        /// <summary>
        /// 设置视频片段长度
        /// </summary>
        REQ_SET_RECORDER_DURATION,
        RSP_SET_RECORDER_DURATION,

        /// <summary>
        /// 设置延时摄影时间缩减
        /// </summary>
        REQ_SET_RECORDER_DELAY_TIME,
        RSP_SET_RECORDER_DELAY_TIME,

        /// <summary>
        /// 开始/停止录像
        /// </summary>
        REQ_RECORD_ON_OFF,
        RSP_RECORD_ON_OFF,

        /// <summary>
        /// 开始录像
        /// </summary>
        [Remark(cmd: "action.shutter.press:start", cmdType: IOCMDTYPE.ACTION)]
        REQ_RECORD_START,
        RSP_RECORD_START,

        /// <summary>
        /// 停止录像
        /// </summary>
        [Remark(cmd: "action.shutter.press:stop", cmdType: IOCMDTYPE.ACTION)]
        REQ_RECORD_STOP,
        RSP_RECORD_STOP,

        /// <summary>
        /// 是否在录像或拍照
        /// </summary>
        [Remark(cmd: "status.camera.working:{0}", cmdType: IOCMDTYPE.ACTION)]
        REQ_RECORD_STATUS,
        RSP_RECORD_STATUS,

        /// <summary>
        /// 录像中，录像已持续时间
        /// </summary>
        [Remark(cmd: "status.camera.recordtime", cmdType: IOCMDTYPE.ACTION)]
        REQ_RECORD_TIME,
        RSP_RECORD_TIME,

        /// <summary>
        /// 设置录像分辨率
        /// </summary>
        [Remark(cmd: "video.resolution:{0}", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_RECORDER_QUALITY,
        RSP_SET_RECORDER_QUALITY,

        /// <summary>
        /// 慢动作录像分辨率
        /// </summary>
        REQ_SLOW_RECORD_VEDIO_SIZE,
        RSP_SLOW_RECORD_VEDIO_SIZE,

        /// <summary>
        /// 设置慢动作
        /// </summary>
        REQ_SET_SLOW_GRAPHY,
        RSP_SET_SLOW_GRAPHY,

        /// <summary>
        /// 获取设置项
        /// </summary>
        [Remark(cmdType: IOCMDTYPE.INIT)]
        REQ_GET_CONFIG,
        RSP_GET_CONFIG,

        /// <summary>
        /// 设置时间
        /// </summary>
        [Remark(cmd: "action.time.set:{0}", cmdType: IOCMDTYPE.ACTION)]
        REQ_SYNC_TIME,
        RSP_SYNC_TIME,

        /// <summary>
        /// 设置拍照曝光
        /// </summary>
        [Remark(cmd: "photo.ev:{0}", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_EXPOSURE,
        RSP_SET_EXPOSURE,

        /// <summary>
        /// 设置录像曝光
        /// </summary>
        [Remark(cmd: "video.ev:{0}", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_VIDEO_EXPOSURE,
        RSP_SET_VIDEO_EXPOSURE,

        /// <summary>
        /// 设置白平衡
        /// </summary>
        [Remark(cmd: "photo.whitebalance:{0}", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_WHITE_BALANCE,
        RSP_SET_WHITE_BALANCE,

        /// <summary>
        /// 设置WDR
        /// </summary>
        [Remark(cmd: "video.wdr:{0}", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_WDR,
        RSP_SET_WDR,

        /// <summary>
        /// 设置防闪 50hz / 60hz
        /// </summary>
        REQ_LED_FREQ,
        RSP_LED_FREQ,

        /// <summary>
        /// 设置静音
        /// </summary>
        [Remark(cmd: "video.recordaudio:{0}", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_MUTE,
        RSP_SET_MUTE,

        /// <summary>
        /// 镜像翻转
        /// </summary>
        REQ_LIST_IMAGE_ROTATION,
        RSP_LIST_IMAGE_ROTATION,

        /// <summary>
        /// 开灯/关灯
        /// </summary>
        REQ_LED_ON_OFF,
        RSP_LED_ON_OFF,

        /// <summary>
        /// 设置时间水印
        /// </summary>
        [Remark(cmd: "photo.datestamp:{0}", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_WATERMARK,
        RSP_SET_WATERMARK,

        /// <summary>
        /// 恢复出厂
        /// </summary>
        [Remark(cmd: "action.setup.reset:on", cmdType: IOCMDTYPE.ACTION)]
        REQ_FACTORY_RESET,
        RSP_FACTORY_RESET,

        /// <summary>
        /// 码流
        /// </summary>
        REQ_SET_RECORDER_BITRATE,
        RSP_SET_RECORDER_BITRATE,

        REQ_SCREEN_SLEEP,
        RSP_SCREEN_SLEEP,

        /// <summary>
        /// 不是图传
        /// </summary>
        REQ_OFF_LINE,
        RSP_OFF_LINE,

        /// <summary>
        /// 获取图像参数
        /// </summary>
        REQ_GET_IQPARAM,
        RSP_GET_IQPARAM,

        /// <summary>
        /// 关WIFI
        /// </summary>
        REQ_TURN_OFF_WIFI,
        RSP_TURN_OFF_WIFI,

        /// <summary>
        /// 请求固件版本
        /// </summary>
        [Remark(cmd: "status.camera.version:0", cmdType: IOCMDTYPE.ACTION)]
        REQ_FIRMWARE_VERSION,
        RSP_FIRMWARE_VERSION,

        /// <summary>
        /// 设置按键音
        /// </summary>
        [Remark(cmd: "setup.keytone:{0}", cmdType: IOCMDTYPE.SETPROP)]
        REQ_SET_KEYTONE,
        RSP_SET_KEYTONE,

        REQ_RECORD_TO_FULL_DISK,
        RSP_RECORD_TO_FULL_DISK,

        REQ_LOSTVIDEOPACK,
        RSP_LOSTVIDEOPACK,

        /// <summary>
        /// Positional codes, as in the other IOTYPE sets; reordering members changes every value
        /// that follows.
        /// </summary>
        MAX = 65535,
    }
}
