/*
 * Connects the hardware link's response messages to the capture-center view while this controller
 * is enabled. On enable it switches the view to capture mode, shows the VR view and starts the
 * remote video stream if the device is online; otherwise the stream starts once a successful
 * connect response arrives. A stream-started response hides the waiting indicator and requests the
 * device file list. The public setting methods write a value to the connected device's local copy
 * and then send the same command to the hardware. Losing app focus tears the stream down, and
 * regaining focus restarts it after a short delay.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using CoreFramework;
using HardwareInterface;
using System.Xml.Serialization;

public class PICaptureCenterController : Controller
{
    [HideInInspector]
    public ECaptureState _CurrentCaptureState;

    #region func
    public enum ECaptureState
    {
        ECS_Capture,
        ECS_Record,
    }

    /// <summary>
    /// Listeners are registered before the stream is started so that the start response is caught
    /// by OnVideoStreamStarted.
    /// </summary>
    protected override void OnEnable()
    {
        Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.AddListener<RSP_START_VIDEO_STREAM_CMD>(OnVideoStreamStarted);
        Message.AddListener<RSP_STOP_VIDEO_STREAM_CMD>(OnVideoStreamStoped);
        Message.AddListener<RSP_RECORD_ON_OFF_CMD>(OnRecordRsp);
        Message.AddListener<RSP_TAKE_PHOTO_CMD>(OnCaptureRsp);

        Message.AddListener<C2C_Change_VRMode>(OnChangeVRMode);

        ViewInstance<PICaptureCenterView>().SetCaptureView();
        Message.Send<C2C_OpenCloseVRView>(new C2C_OpenCloseVRView() { _IsShow = true });

        // When offline the stream is not started here; OnConnectDevice starts it once the
        // connection succeeds.
        if (HardwareInterfaceManager.Instance.IsOnline())
        {
            Debug.Log("Start stream1111111111111");
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StartVideoStream();
        }

        MonoSingleton<AppMain>.Instance.ClearOnBackStack();

    }
    /// <summary>
    /// Removes every listener added in OnEnable, then stops the stream, hides the VR view and stops
    /// the decoder. The stream stop is unconditional, while the start in OnEnable depends on
    /// IsOnline.
    /// </summary>
    protected override void OnDisable()
    {
        Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.RemoveListener<RSP_START_VIDEO_STREAM_CMD>(OnVideoStreamStarted);
        Message.RemoveListener<RSP_STOP_VIDEO_STREAM_CMD>(OnVideoStreamStoped);
        Message.RemoveListener<RSP_RECORD_ON_OFF_CMD>(OnRecordRsp);
        Message.RemoveListener<RSP_TAKE_PHOTO_CMD>(OnCaptureRsp);

        Message.RemoveListener<C2C_Change_VRMode>(OnChangeVRMode);

        HardwareInterfaceManager.Instance.GetRemoteDeviceService().StopVideoStream();

        Message.Send<C2C_OpenCloseVRView>(new C2C_OpenCloseVRView() { _IsShow = false });

        MonoSingleton<DecoderManager>.Instance.StopDecoder();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Only ECS_SUCCESS starts the stream; any other connect state is ignored.
    /// </summary>
    void OnConnectDevice(RSP_CONNECT_DEVICE_CMD msg)
    {
        if (msg._State == RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.ECS_SUCCESS)
        {
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StartVideoStream();
        }
    }
    /// <summary>
    /// The message is never read, which lets FocusOn call this directly with null.
    /// SetHasVideo(true) hides the waiting indicator.
    /// </summary>
    void OnVideoStreamStarted(RSP_START_VIDEO_STREAM_CMD msg)
    {
        Debug.LogFormat("OnVideoStreamStarted");
        ViewInstance<PICaptureCenterView>().SetHasVideo(true);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
    }
    void OnVideoStreamStoped(RSP_STOP_VIDEO_STREAM_CMD msg) {
        Debug.LogFormat("OnVideoStreamStoped");
        ViewInstance<PICaptureCenterView>().SetHasVideo(false);
    }

    public void ReqCapturePhoto()
    {
        // The take-photo command is sent with a fixed argument of 0.
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, 0);
    }

    public void ReqRecordStart()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_START);
    }
    public void ReqRecordStop()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_STOP);
    }

    public void ReqRtspStart()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RTSP_START);
    }
    public void ReqRtspStop()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RTSP_STOP);
    }

    public void ReqSetPhotoMode()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE);
    }

    public void ReqSetVideoMode()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_VIDEO_MODE);
    }

    public void ReqSetRtspMode()
    {
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_RTSP_MODE);
    }

    /// <summary>
    /// Each setter in this group uses one command value for both steps: it stores the value on the
    /// connected device, then sends the same command with that value. For example, SetDelayTm(5)
    /// stores 5 under REQ_SET_RECORDER_DELAY_TIME and sends REQ_SET_RECORDER_DELAY_TIME with 5.
    /// </summary>
    public void SetRecordDuation(int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION,v);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION, v);
    }
    public void SetDelayTm(int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME, v);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME, v);
    }
    public void SetTimeTakePhoto(int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO,v);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, v);
    }
    public void SetAutoTakePhoto(int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO,v);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO, v);
    }
    public void SetNotionTakePhoto(int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO,v);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, v);
    }
    public void SetSlowRecordSize(int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SLOW_RECORD_VEDIO_SIZE,v);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SLOW_RECORD_VEDIO_SIZE, v);
    }

    void OnRecordRsp(RSP_RECORD_ON_OFF_CMD msg)
    {
    }
    void OnCaptureRsp(RSP_TAKE_PHOTO_CMD msg)
    {

    }
    void OnSlowRsp(RSP_SET_SLOW_GRAPHY_CMD msg)
    {

    }

    /// <summary>
    /// Shows the new mode's name as a toast on the VR view.
    /// </summary>
    void OnChangeVRMode(C2C_Change_VRMode msg)
    {
        UIViewSingleton<VRView>.Instance.ShowModeNameToast(msg._Mode);
    }

    /// <summary>
    /// Focus loss does the same teardown as OnDisable but leaves the message listeners registered,
    /// so the stream can resume when focus returns.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            StartCoroutine(FocusOn());
        }
        else
        {
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StopVideoStream();
            Message.Send<C2C_OpenCloseVRView>(new C2C_OpenCloseVRView() { _IsShow = false });
            MonoSingleton<DecoderManager>.Instance.StopDecoder();
        }
    }

    /// <summary>
    /// Waits 0.5 s before checking the connection. If the device is offline, nothing restarts here.
    /// </summary>
    IEnumerator FocusOn()
    {
        yield return new WaitForSeconds(0.5f);
        if (HardwareInterfaceManager.Instance.IsOnline())
        {
            Message.Send<C2C_OpenCloseVRView>(new C2C_OpenCloseVRView() { _IsShow = true });
            Debug.Log("Start stream22222222222");
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().StartVideoStream();
            // Runs the stream-started handling right away instead of waiting for the response, so
            // the waiting indicator hides and the file list is requested at once. The handler may
            // run again when the real response arrives.
            OnVideoStreamStarted(null);
        }
        yield return null;
    }

    /// <summary>
    /// Stops the remote stream when the application quits.
    /// </summary>
    void OnApplicationQuit()
    {
        HardwareInterfaceManager.Instance.GetRemoteDeviceService().StopVideoStream();
    }
    #endregion
}
