namespace HardwareInterface.RZ
{
    // The RZ commands the capture screen, the Files tab and the settings rows send. A request builds its
    // message through RZService.CreateMsg; a reply is the camera's answer with the same cmdseq.

    public class REQ_TAKE_PHOTO_CMD : HardwareInterface.REQ_TAKE_PHOTO_CMD
    {
    }

    public class RSP_TAKE_PHOTO_CMD : HardwareInterface.RSP_TAKE_PHOTO_CMD
    {
    }

    public class REQ_SET_PHOTO_MODE_CMD : HardwareInterface.REQ_SET_PHOTO_MODE_CMD
    {
    }

    /// <summary>
    /// The camera's reply means the mode is set; the capture screen reads _State.
    /// </summary>
    public class RSP_SET_PHOTO_MODE_CMD : HardwareInterface.RSP_SET_PHOTO_MODE_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            _State = ECONNTECTSTATE.ECS_SUCCESS;
            base.ProcessRsp(rawiomsg);
        }
    }

    public class REQ_SET_VIDEO_MODE_CMD : HardwareInterface.REQ_SET_VIDEO_MODE_CMD
    {
    }

    /// <summary>
    /// The camera's reply means the mode is set; the capture screen reads _State.
    /// </summary>
    public class RSP_SET_VIDEO_MODE_CMD : HardwareInterface.RSP_SET_VIDEO_MODE_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            _State = ECONNTECTSTATE.ECS_SUCCESS;
            base.ProcessRsp(rawiomsg);
        }
    }

    public class REQ_RECORD_START_CMD : HardwareInterface.REQ_RECORD_START_CMD
    {
    }

    public class RSP_RECORD_START_CMD : HardwareInterface.RSP_RECORD_START_CMD
    {
    }

    public class REQ_RECORD_STOP_CMD : HardwareInterface.REQ_RECORD_STOP_CMD
    {
    }

    public class RSP_RECORD_STOP_CMD : HardwareInterface.RSP_RECORD_STOP_CMD
    {
    }

    public class REQ_RTSP_START_CMD : HardwareInterface.REQ_RTSP_START_CMD
    {
    }

    public class RSP_RTSP_START_CMD : HardwareInterface.RSP_RTSP_START_CMD
    {
    }

    public class REQ_RTSP_STOP_CMD : HardwareInterface.REQ_RTSP_STOP_CMD
    {
    }

    public class RSP_RTSP_STOP_CMD : HardwareInterface.RSP_RTSP_STOP_CMD
    {
    }

    public class REQ_GET_CONFIG_CMD : HardwareInterface.REQ_GET_CONFIG_CMD
    {
    }

    public class REQ_CHECK_TF_CARD_CMD : HardwareInterface.REQ_CHECK_TF_CARD_CMD
    {
    }

    public class RSP_CHECK_TF_CARD_CMD : HardwareInterface.RSP_CHECK_TF_CARD_CMD
    {
    }

    public class REQ_GET_FILE_LIST_CMD : HardwareInterface.REQ_GET_FILE_LIST_CMD
    {
    }

    public class RSP_GET_FILE_LIST_CMD : HardwareInterface.RSP_GET_FILE_LIST_CMD
    {
    }

    public class REQ_SET_PHOTO_QUALITY_CMD : HardwareInterface.REQ_SET_PHOTO_QUALITY_CMD
    {
    }

    /// <summary>
    /// The camera's reply means the quality is set; the capture screen reads _State.
    /// </summary>
    public class RSP_SET_PHOTO_QUALITY_CMD : HardwareInterface.RSP_SET_PHOTO_QUALITY_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            _State = ECONNTECTSTATE.ECS_SUCCESS;
            base.ProcessRsp(rawiomsg);
        }
    }

    public class REQ_SET_RECORDER_QUALITY_CMD : HardwareInterface.REQ_SET_RECORDER_QUALITY_CMD
    {
    }

    public class RSP_SET_RECORDER_QUALITY_CMD : HardwareInterface.RSP_SET_RECORDER_QUALITY_CMD
    {
    }
}
