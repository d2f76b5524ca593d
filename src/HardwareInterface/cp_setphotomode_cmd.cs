/*
 * Defines set-photo-mode request and response commands. Unlike most responses, this one updates
 * the connected device's stored mode values before sending itself.
 */
namespace HardwareInterface
{
    public class REQ_SET_PHOTO_MODE_CMD:HardwareCommandBase
    {
        public REQ_SET_PHOTO_MODE_CMD():base()
        {
        }
    }

    public class RSP_SET_PHOTO_MODE_CMD:HardwareCommandBase
    {
        public enum ECONNTECTSTATE{NUll,ECS_SUCCESS,ECS_FAILED,ECS_OFF_LINE,ECS_TIMEOUT_RECONNECT_RESP,GET_IQPARAM_RESP };
        public ECONNTECTSTATE _State;

        public RSP_SET_PHOTO_MODE_CMD():base()
        {
        }

        /// <summary>
        /// The incoming data is ignored. Photo mode is stored as 1, and video and RTSP modes as 0.
        /// Doing this before SendMessage means the stored values are already current when the
        /// response is sent.
        /// </summary>
        public override void ProcessRsp(object data)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 1, null);
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 0, null);
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RTSP_MODE, 0, null);

            SendMessage();     
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
