/*
 * Base for the single-setting request commands: it stores the value, and the command looked up
 * from the caller's type, in static buffers on RSP_SET_SINGLE_SETTING_CMD, then builds the message
 * from the setting key and value.
 */
using HardwareInterface;
using System;
using Utils;

namespace HardwareInterface.Jalvator
{
    public class JalvatorSettingSingleCmd : HardwareCommandBase
    {
        public JalvatorSettingSingleCmd()
            : base()
        {
        }

        private RemoteServiceInterface remoteDevice
        {
            get { return HardwareInterfaceManager.Instance.GetRemoteDeviceService(); }
        }

        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            RSP_SET_SINGLE_SETTING_CMD.settingSingleValueBuffer = inputparams[1];

            // The command name comes from the caller's type:
            // HardwareInterface.Jalvator.REQ_SET_MUTE_CMD becomes REQ_SET_MUTE_CMD, then
            // REQ_SET_MUTE once the last four characters are cut.
            string cmdDefStr = inputparams[2].GetType().ToString();
            cmdDefStr = cmdDefStr.Substring(cmdDefStr.LastIndexOf(".") + 1);
            cmdDefStr = cmdDefStr.Substring(0, cmdDefStr.Length - 4);

            RSP_SET_SINGLE_SETTING_CMD.settingSingleREQEnumBuffer = remoteDevice.GetCmdByDefCmdString(cmdDefStr);

            return base.CreateMsg(rawCmd, inputparams[0], inputparams[1]);
        }
    }
}
