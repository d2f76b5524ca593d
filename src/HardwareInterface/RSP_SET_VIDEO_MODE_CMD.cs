/*
 * On a response it sets video mode to 1 and photo and RTSP modes to 0 on the connected device
 * object, then posts itself through CoreFramework Message.Send typed as this class.
 */
namespace HardwareInterface {
    public class RSP_SET_VIDEO_MODE_CMD : HardwareCommandBase
    {
        public ECONNTECTSTATE _State;

        public RSP_SET_VIDEO_MODE_CMD()
        {
        }

        /// <summary>
        /// The three SetValueByCmd writes all finish before SendMessage, so the message goes out
        /// only after photo mode 0, video mode 1 and RTSP mode 0 are in place.
        /// </summary>
        public override void ProcessRsp(object data)
        {
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 0, null);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 1, null);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RTSP_MODE, 0, null);
            this.SendMessage();
        }

        protected sealed override void SendMessage()
        {
            global::CoreFramework.Message.Send<RSP_SET_VIDEO_MODE_CMD>(this);
        }

        public enum ECONNTECTSTATE
        {
            NUll,
            ECS_SUCCESS,
            ECS_FAILED,
            ECS_OFF_LINE,
            ECS_TIMEOUT_RECONNECT_RESP,
            GET_IQPARAM_RESP
        }
    }
}
