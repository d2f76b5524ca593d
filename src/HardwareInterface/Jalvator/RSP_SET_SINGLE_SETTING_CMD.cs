namespace HardwareInterface.Jalvator
{
    /// <summary>
    /// Reply to any JalvatorSettingSingleCmd: on rval 0 the value that was sent is stored on the
    /// connected device under the request's command, then listeners are told.
    /// </summary>
    public class RSP_SET_SINGLE_SETTING_CMD : HardwareCommandBase
    {
        public static object settingSingleValueBuffer;
        public static ENUM_COMMAND_DEF settingSingleREQEnumBuffer;

        public bool success;

        public override void ProcessRsp(object data)
        {
            Response<object>.Load((string)data);
            success = Response<object>.instance.rval == 0;
            if (success)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(settingSingleREQEnumBuffer, settingSingleValueBuffer);
            }
            base.ProcessRsp(data);
        }
    }
}
