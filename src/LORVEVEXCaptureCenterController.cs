/*
 * Drives the capture screen by tying view state to the remote device's video stream. OnEnable
 * subscribes to device and stream messages, sets up the capture view, opens the VR view and starts
 * the stream when the hardware is online. OnDisable reverses this by removing the same listeners,
 * stopping the stream, closing the VR view and stopping the decoder. The public request and setter
 * methods pass user actions to HardwareInterfaceManager as commands. Losing application focus
 * tears the stream down, and regaining it restarts the stream after a short delay.
 */
using CoreFramework;
using HardwareInterface;
using System.Collections;
using UnityEngine;

// 拍照中心的控制
public class LORVEVEXCaptureCenterController : Controller
{
    /// <summary>
    /// Starts in photo mode; it is public but hidden from the Unity inspector, so scenes cannot set
    /// it there.
    /// </summary>
    [HideInInspector]
    public ECaptureState _CurrentCaptureState = ECaptureState.ECS_Capture;

    /// <summary>
    /// The two capture modes the screen can be in: still photo and video recording.
    /// </summary>
    public enum ECaptureState
    {
        ECS_Capture,    // 拍照
        ECS_Record      // 录像
    }


    // 注册消息事件
    protected override void OnEnable()
    {
        // Each AddListener here is paired with a RemoveListener in OnDisable on the same message
        // type and handler; keep the two lists in step when adding or removing one.
        Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.AddListener<RSP_START_VIDEO_STREAM_CMD>(OnVideoStreamStarted);
        Message.AddListener<REQ_STOP_VIDEO_STREAM_CMD>(OnVideoStreamStoped);
        Message.AddListener<RSP_RECORD_ON_OFF_CMD>(OnRecordRsp);
        Message.AddListener<RSP_TAKE_PHOTO_CMD>(OnCaptureRsp);

        Message.AddListener<C2C_Change_VRMode>(OnChangeVRMode);

        // Puts the view into its capture layout before the VR view is opened.
        ViewInstance<PICaptureCenterView>().SetCaptureView();

        // 打开VR View
        Message.Send(new C2C_OpenCloseVRView { _IsShow = true });

        // When the device is offline no stream is requested here; OnConnectDevice starts it later,
        // once a successful connect response arrives.
        if (HardwareInterfaceManager.Instance.IsOnline())
        {
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StartVideoStream();
        }

        // Empties the app's back-navigation stack when this screen is entered.
        AppMain.Instance.ClearOnBackStack();
    }


    // 销毁消息
    protected override void OnDisable()
    {
        // Mirrors the registrations in OnEnable one for one.
        Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.RemoveListener<RSP_START_VIDEO_STREAM_CMD>(OnVideoStreamStarted);
        Message.RemoveListener<REQ_STOP_VIDEO_STREAM_CMD>(OnVideoStreamStoped);
        Message.RemoveListener<RSP_RECORD_ON_OFF_CMD>(OnRecordRsp);
        Message.RemoveListener<RSP_TAKE_PHOTO_CMD>(OnCaptureRsp);

        Message.RemoveListener<C2C_Change_VRMode>(OnChangeVRMode);

        // 结束视频
        HardwareInterfaceManager.Instance.GetRemoteDeviceService().StopVideoStream();

        // 关闭VR View
        Message.Send(new C2C_OpenCloseVRView { _IsShow = false });

        // Teardown runs in a fixed order: stop the stream, close the VR view, then stop the
        // decoder. OnApplicationFocus repeats the same order.
        MonoSingleton<DecoderManager>.Instance.StopDecoder();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }


    /*
     * 设备链接
     */
    private void OnConnectDevice(RSP_CONNECT_DEVICE_CMD msg)
    {
        // 请求链接回复
        if (msg._State == RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            // 链接成功则请求视频流
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StartVideoStream();
        }
    }


    private void OnVideoStreamStarted(RSP_START_VIDEO_STREAM_CMD msg)
    {
        Debug.LogFormat("onvideoStartHandler");
        // A stream start response marks the view as having video and then asks the device for its
        // file list.
        ViewInstance<PICaptureCenterView>().SetHasVideo(true);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
    }

    private void OnVideoStreamStoped(REQ_STOP_VIDEO_STREAM_CMD msg)
    {
        ViewInstance<PICaptureCenterView>().SetHasVideo(false);
    }

    #region 请求命令
    // 拍照
    public void ReqCapturePhoto()
    {
        // The photo command is sent with an explicit argument of 0.
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, 0);
    }

    // 录像
    public void ReqRecordStart()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_START);
    }

    // 结束录像
    public void ReqRecordStop()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_STOP);
    }

    // 开启推流
    public void ReqRtspStart()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RTSP_START);
    }

    //关闭推流
    public void ReqRtspStop()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RTSP_STOP);
    }

    /// <summary>
    /// 切换为拍照模式
    /// </summary>
    public void ReqSetPhotoMode()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE);
    }

    /// <summary>
    /// 切换为视频录制模式
    /// </summary>
    public void ReqSetVideoMode()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE);
    }

    /// <summary>
    /// 切换为推流模式
    /// </summary>
    public void ReqSetRtspMode()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_RTSP_MODE);
    }

    /// <summary>
    /// 设置当前录影时长
    /// </summary>
    /// <param name="v"></param>
    public void SetRecordDuation(int v)
    {
        // Every setter in this region first writes the value into the connected device object held
        // by the local service, then sends the same command and value to the hardware. For
        // example, SetRecordDuation(30) stores 30 under REQ_SET_RECORDER_DURATION and then calls
        // Req_Command with REQ_SET_RECORDER_DURATION and 30.
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION, v, null);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION, v);
    }

    /// <summary>
    /// 设置当前的延迟时间
    /// </summary>
    /// <param name="v"></param>
    public void SetDelayTm(int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME, v, null);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME, v);
    }


    /// <summary>
    /// Follows the same local-then-remote pattern as SetRecordDuation, using REQ_TIME_TAKE_PHOTO.
    /// </summary>
    public void SetTimeTakePhoto(int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, v, null);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, v);
    }

    public void SetAutoTakePhoto(int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO, v, null);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO, v);
    }

    public void SetNotionTakePhoto(int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, v, null);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, v);
    }

    /// <summary>
    /// 设置慢动作视频尺寸
    /// </summary>
    /// <param name="v"></param>
    public void SetSlowRecordSize(int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SLOW_RECORD_VEDIO_SIZE, v, null);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SLOW_RECORD_VEDIO_SIZE, v);
    }

    #endregion

    // 响应录像命令
    private void OnRecordRsp(RSP_RECORD_ON_OFF_CMD msg)
    {
    }

    // 拍照响应
    private void OnCaptureRsp(RSP_TAKE_PHOTO_CMD msg)
    {
    }


    private void OnSlowRsp(RSP_SET_SLOW_GRAPHY_CMD msg)
    {
    }


    // 切换模式
    private void OnChangeVRMode(C2C_Change_VRMode msg)
    {
        // Shows a toast with the name of the mode carried by the message.
        VRView.Instance.ShowModeNameToast(msg._Mode);
    }

    // 打开关闭透视
    void OnApplicationFocus(bool focus)
    {
        // Focus loss runs the same teardown as OnDisable but leaves the message listeners
        // registered, so responses still reach this controller.
        if (focus)
        {
            StartCoroutine(FocusOn());
        }
        else
        {
            // 结束视频
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StopVideoStream();

            // 关闭VR View
            Message.Send(new C2C_OpenCloseVRView { _IsShow = false });

            MonoSingleton<DecoderManager>.Instance.StopDecoder();
        }
    }

    IEnumerator FocusOn()
    {
        // Waits 0.5 s of scaled game time before checking the connection. WaitForSeconds depends
        // on Time.timeScale, so a time scale of zero would hold the restart indefinitely.
        yield return new WaitForSeconds(0.5f);
        // Only reopens the VR view and stream when online. Unlike OnEnable, it does not reset the
        // capture view or clear the back stack.
        if(HardwareInterfaceManager.Instance.IsOnline())
        {
            // 焦点
            Message.Send(new C2C_OpenCloseVRView { _IsShow = true });

            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StartVideoStream();
        }

        yield return null;
    }


    /// <summary>
    /// On quit only the stream is stopped; the VR view and decoder are left as they are.
    /// </summary>
    void OnApplicationQuit()
    {
        // 结束视频
        HardwareInterfaceManager.Instance.GetRemoteDeviceService().StopVideoStream();
    }

}
