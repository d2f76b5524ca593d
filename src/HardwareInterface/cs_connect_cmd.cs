/*
 * Groups the connection commands as request and response pairs: connect, keep-alive, check-key,
 * network state and device search. Most responses send themselves through a sealed SendMessage
 * that skips the base trace log. RSP_DEVICE_CHECKKEY_CMD has no such override, so it keeps the
 * base behaviour of logging its type before sending.
 */
namespace HardwareInterface
{   public class REQ_CONNECT_DEVICE_CMD:HardwareCommandBase
    {
        public REQ_CONNECT_DEVICE_CMD():base()
        {
        }
    }
    
    public class RSP_CONNECT_DEVICE_CMD:HardwareCommandBase
    {
        /// <summary>
        /// The same ECONNTECTSTATE shape is also declared separately in the photo-mode and
        /// photo-quality responses. The three are therefore distinct nested types and do not
        /// convert into one another.
        /// </summary>
        public enum ECONNTECTSTATE{NUll,ECS_SUCCESS,ECS_FAILED,ECS_OFF_LINE,ECS_TIMEOUT_RECONNECT_RESP,GET_IQPARAM_RESP };
        public ECONNTECTSTATE _State;
        public string _Reason;
        public object rawMSG;
        public byte[] data;

        public RSP_CONNECT_DEVICE_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
        
    public class REQ_CONNECT_KEEPALIVE_CMD:HardwareCommandBase
    {
        public REQ_CONNECT_KEEPALIVE_CMD():base()
        {
        }
    }
    
    public class RSP_CONNECT_KEEPALIVE_CMD:HardwareCommandBase
    {
        public RSP_CONNECT_KEEPALIVE_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
        
    public class REQ_DEVICE_CHECKKEY_CMD:HardwareCommandBase
    {
        public REQ_DEVICE_CHECKKEY_CMD():base()
        {
        }
    }
    
    public class RSP_DEVICE_CHECKKEY_CMD:HardwareCommandBase
    {
        public RSP_DEVICE_CHECKKEY_CMD():base()
        {
        }
    }
    
    public class REQ_NET_CONNECT_STATE_CMD:HardwareCommandBase
    {
        public REQ_NET_CONNECT_STATE_CMD():base()
        {
        }
    }
    
    public class RSP_NET_CONNECT_STATE_CMD:HardwareCommandBase
    {
        public RSP_NET_CONNECT_STATE_CMD():base()
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
    
    public class REQ_SEARCH_DEVICE_CMD:HardwareCommandBase
    {
        public REQ_SEARCH_DEVICE_CMD():base()
        {
        }
    }

    public class RSP_SEARCH_DEVICE_CMD:HardwareCommandBase
    {
        /// <summary>
        /// NULL is the first member, so it is also the default _State on a new response.
        /// </summary>
        public enum ESEARCHSTATE {NULL, ECS_SEARCHING_DEVICE, ECS_FIND_DEVICE};
        public ESEARCHSTATE _State;
        public object rawMSG;

        public RSP_SEARCH_DEVICE_CMD():base()
        {
        }

        /// <summary>
        /// Empty in this class; a subclass override receives the raw message object.
        /// </summary>
        protected virtual void OnFindDevice(object rawiomsg)
        {
        }

        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
