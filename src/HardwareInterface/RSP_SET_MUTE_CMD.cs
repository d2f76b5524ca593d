/*
 * Carries a _Success flag and an ECONNTECTSTATE _State, and its sealed SendMessage posts this
 * instance via Message.Send.
 */
namespace HardwareInterface {
    using CoreFramework;

    public class RSP_SET_MUTE_CMD : HardwareCommandBase
    {
        public bool _Success;
        public ECONNTECTSTATE _State;

        public RSP_SET_MUTE_CMD()
        {
        }

        protected sealed override void SendMessage()
        {
            Message.Send<RSP_SET_MUTE_CMD>(this);
        }

        /// <summary>
        /// Nested here, so it is a separate type from same-named enums in other classes; NUll is 0,
        /// the default of _State.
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
