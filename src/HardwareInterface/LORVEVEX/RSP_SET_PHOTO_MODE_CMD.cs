/*
 * Applies photo mode locally without a device reply. It stores 1 for this command and 0 for video
 * mode on the connect device, marks success and runs the base handler with null.
 * REQ_SET_PHOTO_MODE_CMD calls it directly.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;

namespace HardwareInterface.LORVEVEX
{
    public class RSP_SET_PHOTO_MODE_CMD : HardwareInterface.RSP_SET_PHOTO_MODE_CMD
    {
        public RSP_SET_PHOTO_MODE_CMD()
            : base()
        {
        }

        

        public override void ProcessRsp(object rawiomsg)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(GetEnumCmdTypeName(), 1, null);

            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE, 0);
            _State = ECONNTECTSTATE.ECS_SUCCESS;

            base.ProcessRsp(null);
        }
    }
}
