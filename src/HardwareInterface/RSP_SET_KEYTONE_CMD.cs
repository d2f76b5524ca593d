/*
 * Holds an ECONNTECTSTATE in _State and posts itself through the fully qualified CoreFramework
 * Message.Send, since the file has no using directive.
 */
namespace HardwareInterface {
    public class RSP_SET_KEYTONE_CMD : HardwareCommandBase
    {
        public ECONNTECTSTATE _State;

        public RSP_SET_KEYTONE_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            global::CoreFramework.Message.Send<RSP_SET_KEYTONE_CMD>(this);
        }

        /// <summary>
        /// Nested in this class, so it is a distinct type from the same-named enums elsewhere; NUll
        /// is 0 and thus _State's default.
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
