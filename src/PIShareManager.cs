/*
 * Runs the share flow for one file. Share pauses the device alive check and stores the file. For a
 * video it waits for a thumbnail or a 10 s prompt timeout, whichever comes first, before it starts
 * ShowShareView. ShowShareView loops on an internet check that races a 3 s prompt. When online, it
 * builds the share panel from _viewPrefab. When offline, JumpToSysWifi offers the system Wi-Fi
 * settings. The flags checkingInternet, holdForInput, jumpToWifiSelect and breakFlag are shared by
 * the loop, these prompt callbacks and OnApplicationFocus. PlatformClick checks the video length
 * and hands the file to ShareUtil, and the share result callbacks resume the alive check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HardwareInterface;
using UnityEngine;
using UnityEngine.Networking;

public class PIShareManager : MonoSingleton<PIShareManager>, HardwareInterface.ThumbnailListener
{
    private Dictionary<Platform, string> _platformToPackageName;

    /// <summary>
    /// Built on first read and reused after that. Two platforms map to the same package.
    /// </summary>
    private Dictionary<Platform, string> platformToPackageName
    {
        get
        {
            if (_platformToPackageName == null)
                _platformToPackageName = new Dictionary<Platform, string>()
                {
                    {Platform.WEIXIN, "com.tencent.mm"},
                    {Platform.QQ, "com.tencent.mobileqq"},
                    {Platform.SINA, "com.sina.weibo"},
                    {Platform.FACEBOOK, "com.facebook.katana"},
                    {Platform.QZONE, "com.tencent.mobileqq"},
                    {Platform.YOUTUBE, "com.google.android.youtube"}
                };
            return _platformToPackageName;
        }
    }

    public bool needTranscode = true;
    public bool isDualCam = true;
    public bool showPlatformName;
    public bool LockScreen;
    public GameObject _viewPrefab;
    /// <summary>
    /// Passed on to the Wi-Fi settings jump in JumpToSysWifi. Set through Init.
    /// </summary>
    private bool _NeedOfflinecheck = true;
    private GameObject _captureView;

    /// <summary>
    /// Set by each Share call. PlatformClick checks the video length only when it is true.
    /// </summary>
    private bool _NeedCheckDuration;

    /// <summary>
    /// Looked up once from the main nav view's first view and cached after that.
    /// </summary>
    public GameObject captureView
    {
        get
        {
            if (_captureView == null)
            {
                _captureView = FindObjectOfType<PIMainNavView>()._FirstView.gameObject;
            }

            return _captureView;
        }
    }

    /// <summary>
    /// Copies the given platforms and always appends GALLERY last, so (QQ, SINA) becomes [QQ, SINA,
    /// GALLERY]. CreateView passes this list to the panel.
    /// </summary>
    public void SetAvailablePlatforms(params Platform[] availables)
    {
        var platforms = new List<Platform>();
        Array.ForEach(availables, item => { platforms.Add(item); });
        platforms.Add(Platform.GALLERY);
        availablePlatforms = platforms.ToArray();
    }

    public void Init(bool needTranscode, bool isDualCam, bool showPlatformName, bool needOfflineCheck = true)
    {
        this.needTranscode = needTranscode;
        this.isDualCam = isDualCam;
        this.showPlatformName = showPlatformName;
        _NeedOfflinecheck = needOfflineCheck;
    }

    public GameObject maskObj;

    /// <summary>
    /// The blur follows the enabled state of this object.
    /// </summary>
    private void OnEnable()
    {
        StartBlur();
    }

    private void OnDisable()
    {
        StopBlur();
    }


    private PIShareView _instanceView;
    private HardwareInterface.RawFile file;

    /// <summary>
    /// The alive check stays off until a path calls ResumeCheckAlive: a share result, cancelling
    /// the Wi-Fi prompt, or confirming the file-size warning.
    /// </summary>
    public void Share(RawFile file, bool needCheckDuration = true)
    {
        StopCheckAlive();
        this.file = file;
        _NeedCheckDuration = needCheckDuration;
        ShowShareViewWrapper();
    }


    /// <summary>
    /// Reads the length of whatever the shared decoder has loaded, pauses it, frees its ready slot
    /// and closes the open prompt. Returns true only under 21000 ms, so 20500 ms passes and 21000
    /// ms does not.
    /// </summary>
    private bool GetVideoDuation()
    {
        Debug.LogFormat("check Video Druation");
        var pdb = MonoSingleton<DecoderManager>.Instance.GetDecoder<PlayerDecoderBase>();
        var duration = pdb.GetDuration();
        pdb.Pause();
        pdb._ReadyEvnet = null;
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
        Debug.LogFormat("video Duation:{0} ms", duration);
        if (duration < 21000f)
            return true;
        return false;
    }

    private void ShowShareViewWrapper()
    {
        // Videos need a thumbnail before sharing. Whichever arrives first, the thumbnail callback
        // or the 10 s prompt timeout, starts ShowShareView and sets hasThumb, which keeps the other
        // from starting a second one.
        if (file.getType() == RawFile.FileType.TYPE_VIDEO)
        {
            hasThumb = false;
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(
                Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_share_resource"),
                () =>
                {
                    if (!hasThumb)
                    {
                        hasThumb = true;
                        // Clears the path, so a thumbnail from an earlier share is not sent with
                        // this one.
                        thumbLocalPathname = string.Empty;
                        StartCoroutine(ShowShareView());
                    }
                },
                time: 10.0F
            );
            // Registers for the thumbnail before the request, which goes out after a 0.5 s delay.
            file._ThumbnailListener = this;
            StartCoroutine(DelayReqThumb());
        }
        else
        {
            StartCoroutine(ShowShareView());
        }
    }


    private IEnumerator DelayReqThumb()
    {
        yield return new WaitForSeconds(0.5f);
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance
            .Req_Command(ENUM_COMMAND_DEF.REQ_GET_THUMBNAIL, new object[] {file});
    }


    private bool hasThumb;
    private string thumbLocalPathname;

    public void OnThumbnailFileReady(string thumbLocalPathname)
    {
        Debug.LogFormat("thumbLocalPathname:{0}", thumbLocalPathname);
        // The prompt timeout may already have started the share view. This guard keeps a second
        // one from starting.
        if (hasThumb)
            return;
        this.thumbLocalPathname = thumbLocalPathname;
        hasThumb = true;
        StartCoroutine(ShowShareView());
    }

    /// <summary>
    /// Seconds given to the internet-check prompt as its timeout.
    /// </summary>
    private int CHECKTIMEOUT = 3;

    private IEnumerator ShowShareView()
    {
        // The flags are reset on each start, so one loop runs until the panel opens or the user
        // cancels the Wi-Fi prompt.
        checkingInternet = false;
        breakFlag = false;
        holdForInput = false;
        jumpToWifiSelect = false;
        var isOnline = false;
        while (!breakFlag)
        {
            // Waits in 0.2 s steps while a check is running, a prompt is waiting for the user, or
            // the user is in the Wi-Fi settings.
            if (checkingInternet || holdForInput || jumpToWifiSelect)
            {
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                checkingInternet = true;
                // The web check and the prompt timeout race. Whichever first sees checkingInternet
                // true clears it and acts, and the later one is dropped. Online closes the prompt,
                // opens the panel and ends the loop. Offline goes to the Wi-Fi prompt.
                StartCoroutine(CheckInternetConnection(
                    (startTime, online) =>
                    {
                        Debug.LogFormat("checkInternet ret: {0} elapse:{1}", online, Time.time - startTime);
                        if (checkingInternet)
                        {
                            checkingInternet = false;
                            isOnline = online;
                            Debug.Log("checkOnline < timeout, close checking");
                            if (online)
                            {
                                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
                                CreateView();
                                breakFlag = true;
                            }
                            else
                            {
                                JumpToSysWifi();
                            }
                        }
                        else
                        {
                            Debug.Log("checkOnline > timeout, drop checkOnline");
                        }
                    }));
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(
                    Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_share_check_internet"),
                    () =>
                    {
                        Debug.LogFormat("timeout! checkingInternet:{0} holding:{1}", checkingInternet, holdForInput);
                        if (checkingInternet)
                        {
                            checkingInternet = false;
                            Debug.Log("timeout < checkOnline, close checking");
                            JumpToSysWifi();
                        }
                        else
                        {
                            Debug.LogFormat("timeout > checkOnline，drop timeout");
                            // If the check finished first and was offline, the timeout also offers
                            // the Wi-Fi prompt.
                            if (!isOnline)
                            {
                                JumpToSysWifi();
                            }
                        }
                    },
                    null, CHECKTIMEOUT
                );
            }
        }
    }

    private bool holdForInput;
    private bool jumpToWifiSelect;
    private bool checkingInternet;
    private bool breakFlag;

    /// <summary>
    /// holdForInput pauses the loop until the user chooses. Confirm sets jumpToWifiSelect and opens
    /// the system Wi-Fi settings, and OnApplicationFocus clears it on return so the loop checks
    /// again. Cancel ends the loop and resumes the alive check.
    /// </summary>
    public void JumpToSysWifi()
    {
        Debug.LogFormat("jumpToSysWifi");
        holdForInput = true;
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(
            Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_share_wifi"),
            () =>
            {
                Debug.LogFormat("checkInternet jumptowifi -> Time:{0}", Time.time);
                holdForInput = false;
                jumpToWifiSelect = true;
                PISettingDeviceParser.JumpToWifiSelect(
                    PISettingDeviceParser.JUMP_STATUS.SHARE_FINISH_NOT_CONNECT_DEVICE,
                    _NeedOfflinecheck);
            }, () =>
            {
                breakFlag = true;
                ResumeCheckAlive();
                Debug.LogFormat("breakFlag:{0} time:{1}", breakFlag, Time.time);
            },
            time: -1
        );
    }

    private void CreateView()
    {
        // Any earlier panel is destroyed first, so only one share panel exists at a time.
        Close();
        var view = Instantiate(_viewPrefab);
        view.transform.SetParent(transform);
        view.transform.localScale = Vector3.one;
        view.transform.localPosition = Vector3.zero;
        _instanceView = view.GetComponent<PIShareView>();
        // Anchors the panel across the full width and the bottom 31% of the parent's height, with
        // zero offsets.
        _instanceView.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 0.31f);
        _instanceView.GetComponent<RectTransform>().anchorMin = Vector2.zero;
        _instanceView.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        _instanceView.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        _instanceView.SetAvailablePlatforms(availablePlatforms);
        _instanceView.Show();
        StartBlur();
    }

    public PIBlurCamera blurEffect;

    public void StartBlur()
    {
        if (blurEffect)
        {
            blurEffect.StartBlur();
        }
    }

    public void StopBlur()
    {
        if (blurEffect)
        {
            blurEffect.StopBlur();
        }
    }

    Platform[] availablePlatforms;

    public void PlatformClick(Platform platform)
    {
        Debug.LogFormat("PlatformClick:{0}", Time.time);
        // Photos skip the check. Other files that are checked and are 21 s or longer show a
        // warning and stop here, and confirming the warning resumes the alive check.
        if (file.getType() != RawFile.FileType.TYPE_PHOTO && _NeedCheckDuration && !GetVideoDuation())
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(
                Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_share_file_size"), () =>
                {
                    ResumeCheckAlive();
                },
                time: -1
            );
            return;
        }

        _instanceView.Hide();
        Debug.LogFormat("ShareManager pathname:{0} timeStamp:{1}", file.getLocation(), Time.time);
        SharePlatformEntity(platform);
    }

    private void SharePlatformEntity(Platform platform)
    {
        // These two platforms go through the abroad share call, which takes no thumbnail or result
        // callback. All other platforms pass the thumbnail path and a callback.
        if (platform == Platform.FACEBOOK || platform == Platform.YOUTUBE)
        {
            MonoSingleton<ShareUtil>.Instance.ShareToAbroadPlatform(platform, file);
        }
        else
        {
            MonoSingleton<ShareUtil>.Instance.ShareToInternalPlatform(platform, file,
                string.Format("来自应用{0}的分享", Singleton<LocalizationConfig>.Instance.GetStringByName("app_name")),
                thumbLocalPathname,
                (p, stCode, errorMsg) =>
                {
                    Debug.LogFormat("unity sharecallback -> stCode:{0} errorMsg:{1}", stCode, errorMsg);
                    MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
                    Close();
                    ResumeCheckAlive();
                    // 200 means success, 0 means cancelled and -1 means error. Any other code
                    // shows no toast, but the prompt and panel are still closed and the alive
                    // check resumed.
                    switch (stCode)
                    {
                        case 200:
                            CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance
                                .GetStringByName("view_warning_share_succeed"));
                            Debug.Log("share success!");
                            break;

                        case 0:
                            CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(
                                Singleton<LocalizationConfig>.Instance
                                    .GetStringByName("view_warning_share_cancel"));
                            Debug.Log("share cancel!");
                            break;

                        case -1:
                            CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(
                                Singleton<LocalizationConfig>.Instance
                                    .GetStringByName("view_warning_share_error"));
                            Debug.LogError("share error platform:" + platform + " error:" + errorMsg);
                            break;
                    }
                });
        }
    }

    public void SaveGallery()
    {
        StartCoroutine(StartSaveGallery());
    }

    IEnumerator StartSaveGallery()
    {
        // With no file stored this does nothing. Otherwise the toast waits until the save
        // coroutine finishes.
        if (file != null)
        {
            yield return StartCoroutine(MonoSingleton<ProcessShareContent>.Instance.SaveToGallery(file.getLocation()));
            CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(
                Singleton<LocalizationConfig>.Instance
                    .GetStringByName("view_warning_share_to_gallery"));
        }
    }


    /// <summary>
    /// Sends a GET to the InternetCheckUrl setting, or its default. isError reports only request
    /// failures, so any completed response, whatever its HTTP status, counts as online. The start
    /// time is passed back so the caller can log the elapsed time.
    /// </summary>
    public IEnumerator CheckInternetConnection(Action<float, bool> onDone)
    {
        var startTime = Time.time;
        using (var www = UnityWebRequest.Get(AppSettings.Get("InternetCheckUrl", "http://baidu.com")))
        {
            yield return www.Send();
            if (www.isError)
            {
                Debug.LogFormat("internet error:{0}", www.error);
                onDone(startTime, false);
            }
            else
            {
                onDone(startTime, true);
            }
        }
    }


    public bool IsShow()
    {
        return _instanceView != null && _instanceView.isActiveAndEnabled;
    }

    /// <summary>
    /// Safe to call with no panel open, and it always stops the blur.
    /// </summary>
    public void Close()
    {
        if (_instanceView)
        {
            Destroy(_instanceView.gameObject);
            _instanceView = null;
        }

        StopBlur();
    }

    public void StopCheckAlive()
    {
        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetCheckingSeriviceWorkingStatus(false);
    }

    public void ResumeCheckAlive()
    {
        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetCheckingSeriviceWorkingStatus(true);
    }

    private void OnApplicationFocus(bool focus)
    {
        // Returning to the app after the share Wi-Fi jump clears jumpToWifiSelect, which lets the
        // ShowShareView loop check the internet again. Returning from a native share stops the
        // blur.
        if (focus)
        {
            if (PISettingDeviceParser.currentJumpStatus ==
                PISettingDeviceParser.JUMP_STATUS.SHARE_FINISH_NOT_CONNECT_DEVICE)
            {
                jumpToWifiSelect = false;
            }

            if (PISettingDeviceParser.currentJumpStatus == PISettingDeviceParser.JUMP_STATUS.NATIVE_SHARE)
            {
                StopBlur();
            }
        }
    }
}
