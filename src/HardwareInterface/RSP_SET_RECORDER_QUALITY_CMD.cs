/*
 * Holds an ECONNTECTSTATE in _State and posts itself through the fully qualified CoreFramework
 * Message.Send, as no using directive is present.
 */
namespace HardwareInterface {
    public class RSP_SET_RECORDER_QUALITY_CMD : HardwareCommandBase
    {
        public ECONNTECTSTATE _State;

        public RSP_SET_RECORDER_QUALITY_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
           global::CoreFramework.Message.Send<RSP_SET_RECORDER_QUALITY_CMD>(this);
        }

        /// <summary>
        /// Nested in this class, so it differs as a type from same-named enums elsewhere; NUll is 0
        /// and the default of _State.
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
