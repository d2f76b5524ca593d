using HardwareInterface.Jalvator;
using UnityEngine;



namespace HardwareInterface.Jalvator {
    //{
    //"msg_id":769,
    //"token": 12345678
    //}
    public class REQ_TAKE_PHOTO : REQ_TAKE_PHOTO_CMD {
        /// <summary>
        /// The photo request carries only the message id and session token built by JalvatorMsg; no
        /// arguments are added.
        /// </summary>
        public override object CreateMsg(object rawCmd, params object[] args) {
            return JalvatorMsg.CreateReqMsg(rawCmd);
        }

    }
    //{
    //"msg_id":769,
    //"rval": 0,
    //"param": 文件URL
    //}
    public class RSP_TAKE_PHOTO : RSP_TAKE_PHOTO_CMD {
    }
}
