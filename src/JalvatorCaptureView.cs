/*
 * Sends photo and fixed-time recording commands from two buttons and reports the outcome.
 * OnCapture first checks the cached card status, then sends the photo command and shows a waiting
 * message; the photo and record-start responses each show a toast and close that message type.
 * Handlers are attached in OnEnable and detached in OnDisable.
 */
using CoreFramework;
using HardwareInterface;
using HardwareInterface.Jalvator;
using UnityEngine;
using UnityEngine.UI;

public class JalvatorCaptureView : UIView
{
    public Button _CaptureBtn;
    public Button _StartRecordBtn;

    private static PIConfirmMessageView.OK nb;

    protected override void OnEnable()
    {
        base.OnEnable();
        _CaptureBtn.onClick.AddListener(OnCapture);

        _StartRecordBtn.onClick.AddListener(OnRecordStart);

        Message.AddListener<RSP_TAKE_PHOTO_CMD>(OnTakePhotoRsp);
        Message.AddListener<RSP_RECORD_START_CMD>(OnStartRecordRsp);
        Message.AddListener<N2C_OfflineError>(OnOffline);
    }

    protected override void OnDisable()
    {
        _CaptureBtn.onClick.RemoveAllListeners();
        _StartRecordBtn.onClick.RemoveAllListeners();

        Message.RemoveListener<N2C_OfflineError>(OnOffline);
        Message.RemoveListener<RSP_TAKE_PHOTO_CMD>(OnTakePhotoRsp);
        Message.RemoveListener<RSP_RECORD_START_CMD>(OnStartRecordRsp);

        // Base teardown runs after the handlers are removed, the reverse of the order in OnEnable.
        base.OnDisable();
    }

    void OnCapture()
    {
        // Set before the card check, so the flag is raised even when the capture is refused below.
        HardwareInterfaceManager.Instance
                                .GetUIStateCacheService()
                                ._IsRemoteUpdateFileView = true;

        // Reads a cached card status; when none is cached, the check is skipped and the photo
        // command is sent anyway.
        var fileInfo = HardwareInterfaceManager.Instance.GetRemoteDeviceService()
                         .GetCmd<RSP_CHECK_TF_CARD_CMD>();

        if (fileInfo != null)
        {
            // Either a zero total or zero remaining space refuses the capture; for example, a
            // total of 32 with 0 remaining still shows the warning.
            if (fileInfo.GetTotal() == 0 || fileInfo.GetRemain() == 0)
            {
                // The confirm callback does nothing: the warning only informs, and the return
                // below keeps the command from being sent.
                PIConfirmMessageViewManager.Instance.Show(
                    LocalizationConfig.Instance.GetStringByName(
                        "capture_warning_card_insert"),
                    () =>
                    {

                    },
                    null,
                    -1,
                    PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);

                return;
            }
        }

        HardwareInterfaceManager.Instance.Req_Command(
            ENUM_COMMAND_DEF.REQ_TAKE_PHOTO, 0);

        // This ECMV_NONE message stays open until OnTakePhotoRsp or OnStartRecordRsp closes that
        // message type.
        PIConfirmMessageViewManager
            .Instance
            .Show(
                LocalizationConfig.Instance.GetStringByName("capture_take_photo"),
                null,
                null,
                -1,
                PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
    }

    void OnTakePhotoRsp(RSP_TAKE_PHOTO_CMD msg)
    {


        CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(
            LocalizationConfig.Instance.GetStringByName("capture_take_photo_complete"));
        PIConfirmMessageViewManager.Instance.Close(
            PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
    }
    void OnStartRecordRsp(RSP_RECORD_START_CMD msg)
    {
        CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(
            LocalizationConfig.Instance.GetStringByName("capture_record_start"));
        // Closes the same message type as the photo response, so either response dismisses
        // whichever waiting message is shown.
        PIConfirmMessageViewManager.Instance.Close(
            PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
    }
    void OnOffline(N2C_OfflineError msg)
    {
    }

    bool OnToggleCapture(bool b)
    {
        return false;
    }

    bool OnToggleFileSystem(bool b)
    {
        return true;
    }

    bool OnToggleDeviceInfo(bool b)
    {
        return true;
    }

    protected void OnRecordStart()
    {
        // Marks the remote file view for update before recording starts, as OnCapture does.
        HardwareInterfaceManager.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView = true;

        Debug.LogFormat("JalvatorCaptureView ---> fixedTime video click");

        //定时录制开始通知客户端开始计时
        TimeSpaceManager.onStartRecord();

        // The waiting message is shown before the request goes out; a record-start response closes
        // it through OnStartRecordRsp.
        PIConfirmMessageViewManager
            .Instance
            .Show(Singleton<LocalizationConfig>.Instance.GetStringByName("captureing_fixedtime_video"), null, null, -1,
                 PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
        HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_FIXEDTIME_RECORD_START);


    }

}
