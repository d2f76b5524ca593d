/*
 * Holds UI-side state as a service. This covers the VR display mode, the capture and record modes
 * with their numeric settings, the camera filter, the gravity and direction flags, streaming
 * settings from PlayerPrefs, and the recording and counted-capture flags. Those last two flags are
 * kept exclusive by their setters. CheckIsRecordingOrCountCapture checks them and shows a toast
 * explaining why an action is blocked. Changing the display mode broadcasts a message; the
 * remaining setters only store the value.
 */
using UnityEngine;
using System;
using static VRView;

public class UIStateCacheServiceBase : HardwareInterface.ServiceBase
{
    /// <summary>
    /// CMT_NULL and RMT_NULL are -1, so the real modes start at 0; the cached modes stay NULL until
    /// a setter runs.
    /// </summary>
    public enum ENUM_CAPTURE_MODE { CMT_NULL = -1, CMT_TIMER, CMT_AUTO, CMT_NOTION, };
    public enum ENUM_RECORD_MODE { RMT_NULL = -1, RMT_TIMER, RMT_LOOP, RMT_LAPSE, RMT_SLOW, };
    public VRView.ENUM_SHOWMESH_MODE _CurrentVRMode;
    
    private ENUM_CAPTURE_MODE _CurrentCaptureMode = ENUM_CAPTURE_MODE.CMT_NULL;
    private ENUM_RECORD_MODE _CurrentRecordMode = ENUM_RECORD_MODE.RMT_NULL;
    private bool _UseGravity;
    private bool _CamDirDown;
    private string _CurrentFilter = String.Empty;
    /// <summary>
    /// These numeric settings and the filter start at 0 and empty, and Init does not reset them.
    /// </summary>
    private int _TimerCapture, _TimerContinuous, _AutoCapture ;
    private int _TimerRecord,_LoopRecord,_LapseRecord,_SlowRecord;
    
    private bool isLastExitVR = false;

    /// <summary>
    /// NonSerialized keeps Unity from saving these flags, so each instance starts from the initial
    /// values below rather than stored ones.
    /// </summary>
    [NonSerialized]
    public bool _IsLocalUpdateFileView = true;  
        
    [NonSerialized]
    public bool _IsRemoteUpdateFileView = true;

    [NonSerialized]
    public bool _IsRemoteDownloading = false;

    public string _RTSPURL;
    public string _FPS;
    public string _Bitrate;

    public bool _IsRecording = false;
    public bool _IsCountCapture = false;

    /// <summary>
    /// Overwrites the VR mode and the gravity and camera-direction flags, then reloads the
    /// streaming settings from PlayerPrefs. FPS falls back to "30" and Bitrate to "600000" when no
    /// key is stored; nothing here writes them back.
    /// </summary>
    public override void Init()
    {
        _CurrentVRMode = ENUM_SHOWMESH_MODE.SMT_SPHERE_IN;
        _UseGravity = false;
        _CamDirDown = false;
        _RTSPURL = PlayerPrefs.GetString("RTSPUrl", String.Empty);
        _FPS = PlayerPrefs.GetString("FPS", "30");
        _Bitrate = PlayerPrefs.GetString("Bitrate", "600000");
    }

    public override void Deinit()
    {
    }

    public void showOptionsNotPermittedView()
    {
        Debug.LogError("afafasf");
        // If neither flag is set, str stays empty and the toast is still shown, with empty text.
        string str = string.Empty;
        if(_IsRecording)
        {
            str = Singleton<LocalizationConfig>.Instance.GetStringByName("recording_not_allow_doing_anything");
        }
        else if (_IsCountCapture)
        {
            str = Singleton<LocalizationConfig>.Instance.GetStringByName("capturing_not_allow_doing_anything");
        }

        CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(str);
    }

    /// <summary>
    /// Returns true and shows the toast when either flag is set, so callers can block the action
    /// with a single check.
    /// </summary>
    public bool CheckIsRecordingOrCountCapture()
    {
        if(_IsCountCapture||_IsRecording)
        {
            showOptionsNotPermittedView();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Clears _IsRecording even when passed false, so SetCountCapture(false) ends both states.
    /// </summary>
    public void SetCountCapture(bool isCountCapture)
    {
        _IsCountCapture = isCountCapture;
        _IsRecording = false;
    }

    public bool GetCountCapture()
    {
        return _IsCountCapture;
    }

    /// <summary>
    /// Mirror of SetCountCapture: any call clears _IsCountCapture.
    /// </summary>
    public void SetRecording(bool isRecording)
    {
        _IsRecording = isRecording;
        _IsCountCapture = false;
    }

    public bool GetRecording()
    {
        return _IsRecording;
    }

    public void SetShowMeshMode(ENUM_SHOWMESH_MODE mode)
    {
        // The mode is stored before the broadcast, so a listener that calls GetShowMeshMode sees
        // the new value.
        _CurrentVRMode = mode;
        CoreFramework.Simple_Msg.Send<N_Broadcast_ShowMeshModeChanged>();
    }

    public ENUM_SHOWMESH_MODE GetShowMeshMode()
    {
        return _CurrentVRMode;
    }

    public void SetUseGravity(bool b)
    {
        _UseGravity = b;
    }

    public bool GetUseGravity()
    {
        return _UseGravity;
    }

    public void SetCamDirDown(bool b)
    {
        _CamDirDown = b;
    }

    public bool GetCamDirDown()
    {
        return _CamDirDown;
    }

    public void SetCurrentCaptureMode(ENUM_CAPTURE_MODE m)
    {
        _CurrentCaptureMode = m;
    }

    public ENUM_CAPTURE_MODE GetCurrentCaptureMode()
    {        
        return _CurrentCaptureMode;
    }

    public void SetCurrentRecordMode(ENUM_RECORD_MODE m)
    {
        _CurrentRecordMode = m;
    }

    public ENUM_RECORD_MODE GetCurrentRecordMode()
    {
        return _CurrentRecordMode;
    }

    // Capture setting
    public void SetTimeCapture(int v)
    {
        _TimerCapture = v;
    }

    public int GetTimeCapture()
    {
        return _TimerCapture;
    }

    public void SetTimeCon(int v)
    {
        _TimerContinuous = v;
    }

    public int GetTimeCon()
    {
        return _TimerContinuous;
    }

    public void SetAutoCapture(int v)
    {
        _AutoCapture = v;
    }

    public int GetAutoCapture()
    {
        return _AutoCapture;
    }

    // Record setting
    public void SetTimeRecode(int v)
    {
        _TimerRecord = v;
    }

    public int GetTimeRecode()
    {
        return _TimerRecord;
    }

    public void SetLoopRecord(int v)
    {
        _LoopRecord = v;
    }

    public int GetLoopRecord()
    {
        return _LoopRecord;
    }

    public void SetLapseRecord(int v)
    {
        _LapseRecord = v;
    }

    public int GetLaspeRecord()
    {
        return _LapseRecord;
    }

    public void SetSlowRecord(int v)
    {
        _SlowRecord = v;
    }

    public int GetSlowRecord()
    {
        return _SlowRecord;
    }

    public void SetCameraFilter(string v)
    {
        _CurrentFilter = v;
    }

    public string GetCameraFilter()
    {
        return _CurrentFilter;
    }

    public bool GetIsLastExitVR()
    {
        return isLastExitVR;
    }

    public void SetIsLastExitVR(bool b)
    {
        isLastExitVR = b;
    }
}
