/*
 * Maps each app-level settings row to the code that initialises, reads and changes its value. A
 * row's _CmdReq string is parsed case-insensitively into ENUM_APPSETTINGCMD and dispatched:
 * DoAppCmdInit pushes the stored value into the row's view when the view is built, DoAppCmd
 * applies a user change, and GetAppCmdValue and GetAppCmdStringValue return the current value to
 * callers. Values live in three places: the connected device (through command writes), the UI
 * state cache, and local settings or PlayerPrefs. Most setters write the store first and then
 * mirror the value into the view when one is given. The capture and record setters zero their
 * sibling modes before setting one, and the helpers at the end read and write raw device commands,
 * doing nothing or returning defaults while offline.
 */
using HardwareInterface;
using System;
using UnityEngine;
using CoreFramework;
using System.Collections;
using UnityEngine.UI;
using System.IO;

public static class PISettingDeviceParser
{
    /// <summary>
    /// Where the flow goes after the Wi-Fi selection screen; JumpToWifiSelect records it and other
    /// code reads it back through GetJumpStatus.
    /// </summary>
    public enum JUMP_STATUS
    {
        AUTO_CONNECT_DEVICE = 0,
        SHARE_FINISH_NOT_CONNECT_DEVICE = 1,
        NATIVE_SHARE = 2,
    }

    /// <summary>
    /// Last status passed to JumpToWifiSelect with needOffline set; it keeps its prior value when
    /// needOffline is false.
    /// </summary>
    public static PISettingDeviceParser.JUMP_STATUS currentJumpStatus;
    /// <summary>
    /// Set when the app leaves for Wi-Fi selection and consumed by TryReConnect, which reconnects
    /// only while it is true and always clears it.
    /// </summary>
    static bool bInWifiSelect = false;

    /// <summary>
    /// Applies a user change for one settings row. v is the chosen option index or toggle value,
    /// and s carries text input for RTSP and password rows. Any exception is caught and discarded,
    /// including the ArgumentException that Enum.Parse throws for a name not in ENUM_APPSETTINGCMD,
    /// so a bad row does nothing. Every path returns false, so callers get no success signal from
    /// the return value.
    /// </summary>
    public static bool DoAppCmd(SettingPageConfig.SettingItem settingitem, int v, PIDeviceInfoItemBaseView baseview, string s = "")
    {
        try
        {
            // Parsing ignores case, so a configured name differing only in letter case from an
            // enum member still matches it.
            switch ((ENUM_APPSETTINGCMD)Enum.Parse(typeof(ENUM_APPSETTINGCMD), settingitem._CmdReq, true))
            {
                case ENUM_APPSETTINGCMD.APPSETTING_FILE_ORDER:
                    SetFileOrder(baseview, v);
                    break;
                // Rows with no action on change (hardware info, version, Wi-Fi name) fall through
                // with no effect.
                case ENUM_APPSETTINGCMD.APPSETTING_HARDWARE_INFO:
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_APP_VERSION:
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_APP_QUIT:
                    Quit();
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_WIFINAME:
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_WIFISETTING:
                    // Always requests the auto-connect follow-up and drops the device connection
                    // before leaving for Wi-Fi selection.
                    JumpToWifiSelect(JUMP_STATUS.AUTO_CONNECT_DEVICE, true);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_WIFISETTING_PASSWORD:
                    SetWifiSettingPassword(baseview, v, s);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_LANGUAGE:
                    SetLanguage(baseview, v);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_VIDEO_GSENSOR:
                    SetGSensor(baseview, v);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_TIME_CAPTURE:
                    SetTimeCaptureTime(baseview, v);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_CONTINUOUS_CAPTURE:
                    SetTimeConTime(baseview, v);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_AUTO_CAPTURE:
                    SetAutoCapture(baseview, v);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_TIME_RECORD:
                    SetTimeRecordTime(baseview, v);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_DURATION_RECORD:
                    SetLoopRecordTime(baseview, v);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_LAPSE_RECORD:
                    SetLapseRecordTime(baseview, v);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_SLOW_RECORD:
                    SetSlowRecordTime(baseview, v);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_MAP_TYPE:
                    SetMapType(baseview, v);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_VELOCITY_UNIT:
                    SetVelocityUnit(baseview, v);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_CLEAR_CACHE:
                    ClearCache();
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_VIDEO_RTSP:
                    SetRtsp(baseview, v, s);
                    break;
            }

            if (baseview == null)
            {
                return false;
            }
        }
        catch (Exception e)
        {

        }
        return false;
    }

    /// <summary>
    /// Fills a freshly built row view with its current value, taken from the view's own setting
    /// item. Exceptions are swallowed as in DoAppCmd, so a row whose init throws just keeps its
    /// default display. HARDWARE_INFO, APP_QUIT and WIFISETTING rows have nothing to show and are
    /// left as they are.
    /// </summary>
    public static void DoAppCmdInit(PIDeviceInfoItemBaseView baseview)
    {
        try
        {
            // The item is read from the view, so baseview must be non-null; a null view throws
            // NullReferenceException here, which the catch absorbs.
            switch ((ENUM_APPSETTINGCMD)Enum.Parse(typeof(ENUM_APPSETTINGCMD), baseview._SettingItem._CmdReq, true))
            {
                case ENUM_APPSETTINGCMD.APPSETTING_FILE_ORDER:
                    FileOrderInit(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_HARDWARE_INFO:
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_APP_VERSION:
                    SetAppVersion(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_APP_QUIT:
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_WIFINAME:
                    SetWifiName(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_LANGUAGE:
                    // Language has no separate init. SetLanguage is reused with the index computed
                    // from the current language, which also writes that same language back to
                    // LocalizationConfig.
                    SetLanguage(baseview, GetLanguageIndex(baseview._SettingItem));
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_VIDEO_GSENSOR:
                    GSensorInit(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_TIME_CAPTURE:
                    InitTimeCaptureTime(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_CONTINUOUS_CAPTURE:
                    InitTimeConTime(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_AUTO_CAPTURE:
                    InitAutoCapture(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_TIME_RECORD:
                    InitTimeRecordTime(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_DURATION_RECORD:
                    InitLoopRecord(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_LAPSE_RECORD:
                    InitLapseRecord(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_SLOW_RECORD:
                    InitSlowRecord(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_MAP_TYPE:
                    MapTypeInit(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_VELOCITY_UNIT:
                    VelocityUnitInit(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_SETUP_VIDEO_RTSP:
                    InitRtsp(baseview);
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_WIFISETTING:
                    break;
                case ENUM_APPSETTINGCMD.APPSETTING_WIFISETTING_PASSWORD:
                    InitWifiSettingPassword(baseview);
                    break;
            }
        }
        catch (Exception e)
        {
        }
    }

    /// <summary>
    /// Convenience overload that takes the item from the view; baseview must not be null.
    /// </summary>
    public static int GetAppCmdValue(PIDeviceInfoItemBaseView baseview)
    {
        return GetAppCmdValue(baseview._SettingItem);
    }

    /// <summary>
    /// Returns the current numeric value for a row, or -1 for rows that are actions or text rather
    /// than a choice. Unlike DoAppCmd, this does not catch exceptions, so an unknown _CmdReq throws
    /// ArgumentException to the caller. CLEAR_CACHE and RTSP rows reach the final return and also
    /// yield -1.
    /// </summary>
    public static int GetAppCmdValue(SettingPageConfig.SettingItem settingitem)
    {
        switch ((ENUM_APPSETTINGCMD)Enum.Parse(typeof(ENUM_APPSETTINGCMD), settingitem._CmdReq, true))
        {
            case ENUM_APPSETTINGCMD.APPSETTING_FILE_ORDER:
                return GetFileOrder();
            case ENUM_APPSETTINGCMD.APPSETTING_HARDWARE_INFO:
                return -1;
            case ENUM_APPSETTINGCMD.APPSETTING_APP_VERSION:
                return -1;
            case ENUM_APPSETTINGCMD.APPSETTING_APP_QUIT:
                return -1;
            case ENUM_APPSETTINGCMD.APPSETTING_WIFINAME:
                return -1;
            case ENUM_APPSETTINGCMD.APPSETTING_WIFISETTING:
                return -1;
            case ENUM_APPSETTINGCMD.APPSETTING_WIFISETTING_PASSWORD:
                Debug.LogError("GetAppCmdValue:　APPSETTING_WIFISETTING_PASSWORD");
                // GetWifiSettingPassword always returns 0, so the password row reports index 0.
                return GetWifiSettingPassword();
            case ENUM_APPSETTINGCMD.APPSETTING_LANGUAGE:
                return GetLanguageIndex(settingitem);
            case ENUM_APPSETTINGCMD.APPSETTING_VIDEO_GSENSOR:
                return GetGSensor();
            case ENUM_APPSETTINGCMD.APPSETTING_SETUP_TIME_CAPTURE:
                return GetTimeCaptureTime();
            case ENUM_APPSETTINGCMD.APPSETTING_SETUP_CONTINUOUS_CAPTURE:
                return GetTimeConTime();
            case ENUM_APPSETTINGCMD.APPSETTING_SETUP_AUTO_CAPTURE:
                return GetAutoCapture();
            case ENUM_APPSETTINGCMD.APPSETTING_SETUP_TIME_RECORD:
                return GetTimeRecordTime();
            case ENUM_APPSETTINGCMD.APPSETTING_SETUP_DURATION_RECORD:
                return GetLoopRecord();
            case ENUM_APPSETTINGCMD.APPSETTING_SETUP_LAPSE_RECORD:
                return GetLapseRecord();
            case ENUM_APPSETTINGCMD.APPSETTING_SETUP_SLOW_RECORD:
                return GetSlowRecord();
            case ENUM_APPSETTINGCMD.APPSETTING_MAP_TYPE:
                return GetMapType();
            case ENUM_APPSETTINGCMD.APPSETTING_VELOCITY_UNIT:
                return GetVelocityUnit();
        }
        return -1;
    }

    public static string GetAppCmdStringValue(PIDeviceInfoItemBaseView baseview, int index)
    {
        return GetAppCmdStringValue(baseview._SettingItem, index);
    }


    /// <summary>
    /// Text values exist only for the RTSP row, where index picks the parameter (0 URL, 1 frame
    /// rate, 2 bitrate); every other command yields an empty string. Parse errors propagate to the
    /// caller here too.
    /// </summary>
    public static string GetAppCmdStringValue(SettingPageConfig.SettingItem settingitem, int index)
    {
        ENUM_APPSETTINGCMD appSettingCMD = (ENUM_APPSETTINGCMD)Enum.Parse(typeof(ENUM_APPSETTINGCMD), settingitem._CmdReq, true);
        switch (appSettingCMD)
        {
            case ENUM_APPSETTINGCMD.APPSETTING_SETUP_VIDEO_RTSP:
                return GetRtspParamValue(index);
        }
        return string.Empty;
    }

    /// <summary>
    /// Resets the whole capture group. The mode goes to CMT_NULL, and the timed, notion and auto
    /// photo commands are each set to 0 on both the device and the UI cache. The capture setters
    /// call this first so that switching to one mode turns the others off. baseview and v are not
    /// read.
    /// </summary>
    static void CaptureStatusClear(PIDeviceInfoItemBaseView baseview, int v)
    {
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetCurrentCaptureMode(UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NULL);
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, 0);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetTimeCapture(0);
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, 0);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetTimeCon(0);
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO, 0);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetAutoCapture(0);
    }

    /// <summary>
    /// Record-group counterpart of CaptureStatusClear. It zeroes timed recording, loop duration and
    /// delay time, but leaves the slow-motion command untouched.
    /// </summary>
    static void RecordStatusClear(PIDeviceInfoItemBaseView baseview, int v)
    {
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetCurrentRecordMode(UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_NULL);
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_TIME_TAKE_VIDEO, 0);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetTimeRecode(0);
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION, 0);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetLoopRecord(0);
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME, 0);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetLapseRecord(0);
    }

    static PIConfirmMessageView.OK ot;
    static PIConfirmMessageView.OK ou;
    static PIConfirmMessageView.OK ov;
    /// <summary>
    /// Asks for confirmation before exiting. The warning text differs when a device is online, and
    /// the cancel delegate returns without doing anything.
    /// </summary>
    static void Quit()
    {
        string tips = HardwareInterfaceManager.Instance.IsOnline() ? Singleton<LocalizationConfig>.Instance.GetStringByName("sure_total_exit_app_then_recive_nothing") : Singleton<LocalizationConfig>.Instance.GetStringByName("sure_total_exit_app");

        MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(tips, delegate ()
        {
            Debug.Log("App Quit Safe");
            Application.Quit();
        }, delegate
        {
            return;
        }, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
    }

    #region FILE_ORDER
    static void FileOrderInit(PIDeviceInfoItemBaseView baseview)
    {
        var fileOrder = HardwareInterfaceManager.Instance.GetLocalDeviceService().GetFileOrder();
        if (baseview != null)
        {
            baseview.SetCurrentValue(fileOrder);
        }
    }

    /// <summary>
    /// Persists the order through the local device service before mirroring v into the view, so the
    /// setting is saved even when baseview is null.
    /// </summary>
    static void SetFileOrder(PIDeviceInfoItemBaseView baseview, int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().SetFileOrder(v);
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }

    static int GetFileOrder()
    {
        return HardwareInterfaceManager.Instance.GetLocalDeviceService().GetFileOrder();
    }
    #endregion


    #region APP_VERSION
    /// <summary>
    /// The view receives the version string itself rather than an option index.
    /// </summary>
    static void SetAppVersion(PIDeviceInfoItemBaseView baseview)
    {
        if (baseview != null)
        {
            baseview.SetCurrentValue(AppMain.Instance.GetVersion());
        }
    }
    #endregion


    #region LANGUGE
    /// <summary>
    /// v indexes the row's option value list, whose entries are numeric language codes held as
    /// strings. With a list of "0","1","2" and v = 2, the language becomes 2 and the view shows
    /// index 2. baseview must be non-null and v in range, and Convert.ToInt32 throws
    /// FormatException on a non-numeric entry.
    /// </summary>
    static void SetLanguage(PIDeviceInfoItemBaseView baseview, int v)
    {
        string s = baseview._SettingItem._OptionTable.GetValueList()[v];
        int nLanguageType = Convert.ToInt32(s);
        Singleton<LocalizationConfig>.Instance.SetLanguage(nLanguageType);
        baseview.SetCurrentValue(v);
    }


    /// <summary>
    /// Turns the current language code back into an option index. Codes up to 100 are used directly
    /// as the index, so option order must match code order. Any code above 100 maps to the last
    /// option; for example, code 101 with five options gives index 4.
    /// </summary>
    static int GetLanguageIndex(SettingPageConfig.SettingItem settingitem)
    {
        int nCurrentLanguage = Singleton<LocalizationConfig>.Instance.GetLanguage();
        if (nCurrentLanguage > 100)
        {
            var count = settingitem._OptionTable.GetValueList().Count;
            nCurrentLanguage = count - 1;
        }
        return nCurrentLanguage;
    }

    #endregion
    /// <summary>
    /// Called on return from Wi-Fi selection. If JumpToWifiSelect set the flag, the hardware
    /// manager is re-initialised and a message asks for the connect view to be shown. The flag is
    /// cleared either way, so a second call does nothing.
    /// </summary>
    public static void TryReConnect()
    {
        if (bInWifiSelect)
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.ReInit();
            Bool_Base_Msg.Send<V2V_Show_ConnectView>(true);
        }
        bInWifiSelect = false;
    }

    public static JUMP_STATUS GetJumpStatus()
    {
        return currentJumpStatus;
    }

    /// <summary>
    /// With needOffline false this does nothing at all, not even recording jumpStatus. Otherwise it
    /// marks Wi-Fi selection as in progress for TryReConnect and, if a device is online, tears the
    /// connection down and marks the manager offline.
    /// </summary>
    public static void JumpToWifiSelect(PISettingDeviceParser.JUMP_STATUS jumpStatus = PISettingDeviceParser.JUMP_STATUS.AUTO_CONNECT_DEVICE, bool needOffline = true)
    {
        if (needOffline)
        {
            bInWifiSelect = true;
            currentJumpStatus = jumpStatus;
            if (MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.ReDeinit();
                MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(false, false);
            }
        }
    }

    /// <summary>
    /// Turns Wi-Fi off through Android's WifiManager, reached over JNI from the current activity.
    /// It disables the connected network, disconnects, and switches the radio off if it is on.
    /// result ends up holding the outcome of the last call made, so earlier false results are
    /// overwritten. If there is no connection info, nothing is changed and true is returned.
    /// </summary>
    public static bool CloseWifi()
    {
        bool result = true;
        AndroidJavaObject tWifiManager = PiMessage.mCurrentActivity.Call<AndroidJavaObject>("getSystemService", new object[]
        {
            "wifi"
        });
        AndroidJavaObject tConnectInfo = tWifiManager.Call<AndroidJavaObject>("getConnectionInfo", new object[0]);
        if (tConnectInfo != null)
        {
            int netId = tConnectInfo.Call<int>("getNetworkId", new object[0]);
            Debug.LogError("netId: " + netId);
            result = tWifiManager.Call<bool>("disableNetwork", new object[]
            {
                netId
            });
            result = tWifiManager.Call<bool>("disconnect", new object[0]);
            if (tWifiManager.Call<bool>("isWifiEnabled", new object[0]))
            {
                result = tWifiManager.Call<bool>("setWifiEnabled", new object[]
                {
                    false
                });
            }
            Debug.LogError("bRet: " + result);
        }
        return result;
    }


    #region WIFI_NAME
    /// <summary>
    /// Displays the SSID the phone is currently joined to, as returned by PiMessage.
    /// </summary>
    static void SetWifiName(PIDeviceInfoItemBaseView baseview)
    {
        var ssid = PiMessage.getCurrentSSID();
        if (baseview != null)
        {
            baseview.SetCurrentValue(ssid);
        }
    }



    #endregion

    #region GSENSOR
    /// <summary>
    /// Any positive v enables gravity use, while 0 or a negative value disables it; the view still
    /// receives the raw v.
    /// </summary>
    static void SetGSensor(PIDeviceInfoItemBaseView baseview, int v)
    {
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetUseGravity(v > 0);
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }

    /// <summary>
    /// Converts the cached bool back to the 1/0 form that SetGSensor accepts.
    /// </summary>
    static void GSensorInit(PIDeviceInfoItemBaseView baseview)
    {
        int nValue = (HardwareInterfaceManager.Instance.GetUIStateCacheService().GetUseGravity() ? 1 : 0);
        if (baseview != null)
        {
            baseview.SetCurrentValue(nValue);
        }
    }

    static int GetGSensor()
    {
        return (HardwareInterfaceManager.Instance.GetUIStateCacheService().GetUseGravity() ? 1 : 0);
    }
    #endregion

    #region RTSP
    /// <summary>
    /// Loads the three RTSP parameters from PlayerPrefs into the UI cache, defaulting to an empty
    /// URL, frame rate "30" and bitrate "600000". The view is not touched; the row reads its texts
    /// later through GetAppCmdStringValue.
    /// </summary>
    static void InitRtsp(PIDeviceInfoItemBaseView baseview)
    {
        UIStateCacheServiceBase ucsb = HardwareInterfaceManager.Instance.GetUIStateCacheService();
        ucsb._RTSPURL = PlayerPrefs.GetString("RTSPUrl", string.Empty);
        ucsb._FPS = PlayerPrefs.GetString("FPS", "30");
        ucsb._Bitrate = PlayerPrefs.GetString("Bitrate", "600000");
    }

    /// <summary>
    /// v selects which field s replaces: 0 URL, 1 frame rate, 2 bitrate. Any other v changes
    /// nothing, yet all three cached values are still written back and saved. For example, v = 1
    /// with s = "25" stores FPS "25" and rewrites the unchanged URL and bitrate.
    /// </summary>
    static void SetRtsp(PIDeviceInfoItemBaseView baseview, int v, string s)
    {
        UIStateCacheServiceBase ucsb = HardwareInterfaceManager.Instance.GetUIStateCacheService();
        if (v == 0)
        {
            ucsb._RTSPURL = s;
        }
        else if(v == 1)
        {
            ucsb._FPS = s;
        }
        else if (v == 2)
        {
            ucsb._Bitrate = s;
        }
        // Writing all three keys each time keeps PlayerPrefs in step with whatever the cache
        // currently holds.
        PlayerPrefs.SetString("RTSPUrl", ucsb._RTSPURL);
        PlayerPrefs.SetString("FPS", ucsb._FPS);
        PlayerPrefs.SetString("Bitrate", ucsb._Bitrate);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each read reloads the value from PlayerPrefs and refreshes the matching cache field before
    /// returning it, so the cache follows the saved value. An index outside 0–2 returns an empty
    /// string and leaves the cache alone.
    /// </summary>
    static string GetRtspParamValue(int index)
    {
        UIStateCacheServiceBase ucsb = HardwareInterfaceManager.Instance.GetUIStateCacheService();
        if (index == 0)
        {
            ucsb._RTSPURL = PlayerPrefs.GetString("RTSPUrl", string.Empty);
            return ucsb._RTSPURL;
        }
        else if (index == 1)
        {
            ucsb._FPS = PlayerPrefs.GetString("FPS", "30");
            return ucsb._FPS;
        }
        else if (index == 2)
        {
            ucsb._Bitrate = PlayerPrefs.GetString("Bitrate", "600000");
            return ucsb._Bitrate;
        }
        return string.Empty;
    }
    #endregion

    #region CAPTRUE
    /// <summary>
    /// The device value is read with parameter 0, the same call that GetTimeCaptureTime makes.
    /// </summary>
    static void InitTimeCaptureTime(PIDeviceInfoItemBaseView baseview)
    {
        int v = HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, 0);
        Debug.LogError("REQ_TIME_TAKE_PHOTO: " + v);
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }

    static int GetTimeCaptureTime()
    {
        return HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, 0);
    }

    /// <summary>
    /// Order matters: clearing first zeroes every capture command, then the timed one is written,
    /// so switching from auto to timed leaves auto at 0. The mode is set only for a non-zero v; v =
    /// 0 keeps CMT_NULL from the clear, turning capture off. For example, v = 5 sends
    /// REQ_TIME_TAKE_PHOTO 5, caches 5 and selects CMT_TIMER.
    /// </summary>
    public static void SetTimeCaptureTime(PIDeviceInfoItemBaseView baseview, int v)
    {
        CaptureStatusClear(baseview, v);
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, v);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetTimeCapture(v);

        if (v != 0)
        {
            HardwareInterfaceManager.Instance.GetUIStateCacheService().SetCurrentCaptureMode(UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_TIMER);
        }

        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }

    static void InitTimeConTime(PIDeviceInfoItemBaseView baseview)
    {
        int v = HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, 0);
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }

    static int GetTimeConTime()
    {
        return HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, 0);
    }

    /// <summary>
    /// Same clear-then-set pattern as SetTimeCaptureTime for the notion photo command, selecting
    /// CMT_NOTION when v is non-zero.
    /// </summary>
    public static void SetTimeConTime(PIDeviceInfoItemBaseView baseview, int v)
    {
        CaptureStatusClear(baseview, v);
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, v);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetTimeCon(v);

        if (v != 0)
        {
            HardwareInterfaceManager.Instance.GetUIStateCacheService().SetCurrentCaptureMode(UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NOTION);
        }

        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }


    static void InitAutoCapture(PIDeviceInfoItemBaseView baseview)
    {
        int v = HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO, 0);
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }

    static int GetAutoCapture()
    {
        return HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO, 0);
    }

    /// <summary>
    /// Auto-capture variant of the clear-then-set pattern; a non-zero v selects CMT_AUTO.
    /// </summary>
    public static void SetAutoCapture(PIDeviceInfoItemBaseView baseview, int v)
    {
        CaptureStatusClear(baseview, v);
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO, v);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetAutoCapture(v);

        if (v != 0)
        {
            HardwareInterfaceManager.Instance.GetUIStateCacheService().SetCurrentCaptureMode(UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_AUTO);
        }

        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }
    #endregion

    #region RECORD
    static void InitTimeRecordTime(PIDeviceInfoItemBaseView baseview)
    {
        int v = HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_TIME_TAKE_VIDEO, 0);
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }

    static int GetTimeRecordTime()
    {
        return HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_TIME_TAKE_VIDEO, 0);
    }

    /// <summary>
    /// Record-group version of the clear-then-set pattern. RecordStatusClear first zeroes timed,
    /// loop and lapse; then the timed value is written and RMT_TIMER is selected when v is
    /// non-zero.
    /// </summary>
    public static void SetTimeRecordTime(PIDeviceInfoItemBaseView baseview, int v)
    {
        RecordStatusClear(baseview, v);
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_TIME_TAKE_VIDEO, v);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetTimeRecode(v);

        if (v != 0)
        {
            HardwareInterfaceManager.Instance.GetUIStateCacheService().SetCurrentRecordMode(UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_TIMER);
        }

        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }


    static void InitLoopRecord(PIDeviceInfoItemBaseView baseview)
    {
        int v = HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION, 0);
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }

    static int GetLoopRecord()
    {
        return HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION, 0);
    }

    /// <summary>
    /// Loop recording uses the REQ_SET_RECORDER_DURATION command. A non-zero v selects RMT_LOOP
    /// after the other record commands have been zeroed.
    /// </summary>
    public static void SetLoopRecordTime(PIDeviceInfoItemBaseView baseview, int v)
    {
        RecordStatusClear(baseview, v);
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION, v);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetLoopRecord(v);

        if (v != 0)
        {
            HardwareInterfaceManager.Instance.GetUIStateCacheService().SetCurrentRecordMode(UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LOOP);
        }

        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }
    #endregion

    #region MAP
    /// <summary>
    /// Map type and velocity unit are stored through the local device service rather than sent as
    /// device commands.
    /// </summary>
    static void MapTypeInit(PIDeviceInfoItemBaseView baseview)
    {
        int v = HardwareInterfaceManager.Instance.GetLocalDeviceService().GetMapType();
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }

    }

    static void SetMapType(PIDeviceInfoItemBaseView baseview, int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().SetMapType(v);
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }

    }

    static int GetMapType()
    {
        return HardwareInterfaceManager.Instance.GetLocalDeviceService().GetMapType();
    }
    #endregion

    #region VELOCITY_UNIT
    static void VelocityUnitInit(PIDeviceInfoItemBaseView baseview)
    {
        int v = HardwareInterfaceManager.Instance.GetLocalDeviceService().GetVelocityUnit();
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }

    static void SetVelocityUnit(PIDeviceInfoItemBaseView baseview, int v)
    {
        HardwareInterfaceManager.Instance.GetLocalDeviceService().SetVelocityUnit(v);
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }

    static int GetVelocityUnit()
    {
        return HardwareInterfaceManager.Instance.GetLocalDeviceService().GetVelocityUnit();
    }
    #endregion

    #region CLEAR_CACHE
    /// <summary>
    /// Deletes the media, thumbnail and cache directories recursively, but only after the user
    /// confirms; cancelling does nothing. Only the event directory is checked for existence. The
    /// other three are expected to exist, because Directory.Delete throws for a missing path and
    /// the deletions after it in the callback would not run.
    /// </summary>
    static void ClearCache()
    {
        LocalDeviceServiceBase localService = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService();
        MonoSingleton<PIConfirmMessageViewManager>.Instance.ShowLocalizedText("setting_clear_cache_confirm", delegate ()
        {
            Directory.Delete(localService.GetMediaPath(string.Empty), true);
            Directory.Delete(localService.GetThumbPath(string.Empty), true);
            Directory.Delete(localService.GetCachePath(string.Empty), true);
            if (Directory.Exists(localService.GetEventPath(string.Empty)))
            {
                Directory.Delete(localService.GetEventPath(string.Empty), true);
            }
        }, delegate
        {
        }, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
    }
    #endregion

    #region LAPSE
    static void InitLapseRecord(PIDeviceInfoItemBaseView baseview)
    {
        int v = HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME, 0);
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }

    static int GetLapseRecord()
    {
        return HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME, 0);
    }

    /// <summary>
    /// Lapse recording uses the recorder delay-time command. It follows the same clear-then-set
    /// pattern and selects RMT_LAPSE for a non-zero v.
    /// </summary>
    public static void SetLapseRecordTime(PIDeviceInfoItemBaseView baseview, int v)
    {
        RecordStatusClear(baseview, v);
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME, v);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetLapseRecord(v);
        if (v != 0)
        {
            HardwareInterfaceManager.Instance.GetUIStateCacheService().SetCurrentRecordMode(UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LAPSE);
        }
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }
    #endregion

    #region SLOW
    static void InitSlowRecord(PIDeviceInfoItemBaseView baseview)
    {
        int v = HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_SLOW_GRAPHY, 0);
        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }

    static int GetSlowRecord()
    {
        return HardwareInterfaceManager.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_SET_SLOW_GRAPHY, 0);
    }

    /// <summary>
    /// Unlike the other record setters, this does not call RecordStatusClear, so timed, loop and
    /// lapse values stay as they were. A non-zero v still switches the cached record mode to
    /// RMT_SLOW. A success toast is shown right after the device write, before the mode and view
    /// are updated.
    /// </summary>
    public static void SetSlowRecordTime(PIDeviceInfoItemBaseView baseview, int v)
    {
        HardwareInterfaceManager.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_SLOW_GRAPHY, v);
        HardwareInterfaceManager.Instance.GetUIStateCacheService().SetSlowRecord(v);
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));

        if (v != 0)
        {
            HardwareInterfaceManager.Instance.GetUIStateCacheService().SetCurrentRecordMode(UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_SLOW);
        }

        if (baseview != null)
        {
            baseview.SetCurrentValue(v);
        }
    }
    #endregion

    #region WIFI_SETTING_PASSWORD
    static void InitWifiSettingPassword(PIDeviceInfoItemBaseView baseview)
    {

    }

    /// <summary>
    /// baseview must be a PIDeviceInfoItemPasswordSettingView; otherwise the cast throws
    /// InvalidCastException, which DoAppCmd swallows. v and s are not used, since the view itself
    /// performs the password change.
    /// </summary>
    static void SetWifiSettingPassword(PIDeviceInfoItemBaseView baseview, int v, string s)
    {
        PIDeviceInfoItemPasswordSettingView pv = (PIDeviceInfoItemPasswordSettingView)baseview;
        pv.ChangePassword();
    }


    static int GetWifiSettingPassword()
    {
        return 0;
    }
    #endregion



    /// <summary>
    /// Shows a device command's value in a view, preferring text: a non-empty string is shown as
    /// is, otherwise the integer value is used as an option index. When the device lacks the
    /// command, GetIntValueByCmd returns -1 and the view keeps its value. When offline it returns
    /// 0, so the view is set to index 0.
    /// </summary>
    public static void SetControlValueByCmd(PIDeviceInfoItemBaseView baseview, ENUM_COMMAND_DEF cmd)
    {
        string strPassword = GetStringValueByCmd(cmd);
        if(string.IsNullOrEmpty(strPassword))
        {
            int index = GetIntValueByCmd(cmd);
            if (index >= 0)
            {
                baseview.SetCurrentValue(index);
            }
        }
        else
        {
            baseview.SetCurrentValue(strPassword);
        }
    }



    /// <summary>
    /// Reads a text value for a command, returning empty when there is no connected device or the
    /// manager is offline. A Hashtable result is read through its "string" key and yields null if
    /// that entry is missing or not a string. Otherwise the command is read directly as a string at
    /// index, so index only affects that fallback read.
    /// </summary>
    public static string GetStringValueByCmd(ENUM_COMMAND_DEF cmd, int index = 0)
    {
        if (HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice() == null || !HardwareInterfaceManager.Instance.IsOnline())
        {
            return string.Empty;
        }

        string v = string.Empty;

        Hashtable ht = HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().GetValueByCmd<Hashtable>(cmd, 0);
        if (ht != null)
        {
            v = ht["string"] as string;
        }
        else
        {
            v = HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().GetValueByCmd<string>(cmd, index);
        }

        return v;
    }

    /// <summary>
    /// Has three outcomes: 0 when offline or with no device, -1 when the device does not know the
    /// command, and otherwise its integer value. Callers that treat negatives as absent therefore
    /// still see 0 while offline.
    /// </summary>
    public static int GetIntValueByCmd(ENUM_COMMAND_DEF cmd)
    {
        if (HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice() == null || !HardwareInterfaceManager.Instance.IsOnline())
        {
            return 0;
        }
        if (HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().ContainsCmd(cmd))
        {
            return HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().GetValueByCmd<int>(cmd);
        }

        return -1;
    }

    /// <summary>
    /// Writes an integer command only when a device is connected and online; otherwise the call is
    /// dropped without notice. The capture and record setters above write through
    /// GetConnectDevice() without this check.
    /// </summary>
    public static void SetValueByCmd(ENUM_COMMAND_DEF cmd, int value, object param = null)
    {
        if (HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice() == null || !HardwareInterfaceManager.Instance.IsOnline())
        {
            return;
        }
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(cmd, value, param);
    }

    /// <summary>
    /// String form of SetValueByCmd, with the same connected-and-online guard.
    /// </summary>
    public static void SetSValueByCmd(ENUM_COMMAND_DEF cmd, string value, object param = null)
    {
        if (HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice() == null || !HardwareInterfaceManager.Instance.IsOnline())
        {
            return;
        }
        HardwareInterfaceManager.Instance.GetLocalDeviceService().GetConnectedDevice().SetValueByCmd(cmd, value, param);
    }

}
