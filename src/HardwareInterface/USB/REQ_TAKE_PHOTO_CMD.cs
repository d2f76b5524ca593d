namespace HardwareInterface.USB
{
    /// <summary>
    /// Like brightness, no device message is built: the app takes the photo from the live picture.
    /// It is taken on the next frame, once the capture screen shows its waiting dialog, which the
    /// reply then closes.
    /// </summary>
    public class REQ_TAKE_PHOTO_CMD : HardwareInterface.REQ_TAKE_PHOTO_CMD
    {
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            MonoSingleton<TimerManager>.Instance.AddTimer<REQ_TAKE_PHOTO_CMD>(0f, OnCapture);
            return null;
        }

        void OnCapture(params object[] arr)
        {
            MonoSingleton<USBCaptureHelper>.Instance.Capture();
            MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<HardwareInterface.USB.RSP_TAKE_PHOTO_CMD>().ProcessRsp(null);
        }
    }
}
