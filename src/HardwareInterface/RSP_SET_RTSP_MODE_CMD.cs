namespace HardwareInterface {
    /// <summary>
    /// Response to the RTSP mode request; it also updates the cached photo, video and RTSP mode
    /// values on the connected device.
    /// </summary>
    public class RSP_SET_RTSP_MODE_CMD : HardwareCommandBase
    {
        public ECONNTECTSTATE _State;

        public RSP_SET_RTSP_MODE_CMD()
        {
        }

        /// <summary>
        /// The cache is updated before SendMessage so that listeners already read the new mode
        /// values.
        /// </summary>
        public override void ProcessRsp(object data)
        {
            // Photo mode is cleared first.
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 0, null);
            // Video mode is cleared to 0, then RTSP mode is set to 1, so the cache ends with
            // RTSP mode active. Keep the order if the device reacts to each write.
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 0, null);
            HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RTSP_MODE, 1, null);
            // Broadcasts only after all three writes; a throw from GetConnectDevice would skip the
            // broadcast.
            this.SendMessage();
        }

        protected sealed override void SendMessage()
        {
            global::CoreFramework.Message.Send<RSP_SET_RTSP_MODE_CMD>(this);
        }

        /// <summary>
        /// Nested enum private to this response type; its ordinal values match the other responses
        /// only by position.
        /// </summary>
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
