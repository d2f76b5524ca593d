/*
 * Produces no request: CreateMsg returns null whatever it is given, so nothing is built or sent
 * for this command.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class REQ_MOTION_TAKE_PHOTO_FINISH_CMD : HardwareInterface.REQ_MOTION_TAKE_PHOTO_FINISH_CMD
    {
        public REQ_MOTION_TAKE_PHOTO_FINISH_CMD()
            : base()
        {
        }


        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return null;
        }
    }
}
