/*
 * Checks the server for a newer app version once the device service announces init complete, but
 * only when that service's _NeedServerVersionAutoUpdate flag is set. A 6-second timeout runs
 * alongside the request. If the response reports status "1" with a version unlike
 * Application.version, a confirm dialog offers the download. Accepting opens the URL and quits
 * when the app regains focus; cancelling closes the dialog, or quits when _ForceQuit is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Uti;
using CoreFramework;
using System;

public class ServerVersionCheck : MonoBehaviour
{
    private bool _HasRsp = false;
    private bool _ForceQuit = false;
    private bool _Updating = false;
    private string _DownloadAddr = string.Empty;
	// Use this for initialization
	void Start ()
    {
        Message.AddListener<N2C_SERVICE_INIT_COMPLETE>(OnServiceInitComplete);
	}

    void OnServiceInitComplete(N2C_SERVICE_INIT_COMPLETE msg)
    {
        if (MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._NeedServerVersionAutoUpdate)
        {
            RequestServerVersion();
            StartCoroutine(CheckTimeout()); 
        }
        
    }

    void OnDestroy()
    {
        HttpHelper.ClearRspEvent();
    }

    /// <summary>
    /// On timeout the handler receives an empty string, which only marks a response as received, so
    /// a silent server shows no dialog.
    /// </summary>
    IEnumerator CheckTimeout()
    {
        _HasRsp = false;
        yield return new WaitForSeconds(6f);     
        if(!_HasRsp)
            OnGetLastestVersion(string.Empty);
    }

    void RequestServerVersion()
    {
        HttpHelper.Instance.GetLatestVersion(OnGetLastestVersion);
    }

    void OnGetLastestVersion(string rsp)
    {
        _HasRsp = true;
        // Returns early on an empty response, whether it came from the timeout or from the server.
        if (rsp == string.Empty)
            return;
        //retrieve JSON data
        Hashtable ht = MiniJSON.jsonDecode(rsp) as Hashtable;
        // Expects a JSON object with "status", "version" and "url" keys.
        string updateStatus = Convert.ToString(ht["status"]);
        string version = Convert.ToString(ht["version"]);
        string addr = Convert.ToString(ht["url"]);
        if (updateStatus == "1")
        {
            _DownloadAddr = addr;
            string curVersion = Application.version;
            // This is an exact string comparison, so "1.0" and "1.0.0" count as different
            // versions.
            if (curVersion == version)
                PIConfirmMessageViewManager.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_SERVERVERSIONCHECK);
            else
            {
                PIConfirmMessageViewManager.Instance.Show(string.Format(LocalizationConfig.Instance.GetStringByName("main_server_newversion"), version), OnUpdateVersion,
                OnCancelUpdateVersion, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_SERVERVERSIONCHECK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
        }
    }
       
    

    void OnUpdateVersion()
    {
        // Setting _Updating arms OnApplicationFocus to quit when the user comes back from the
        // opened link.
        _Updating = true;
        Application.OpenURL(_DownloadAddr);
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus && _Updating)
            Application.Quit();
    }

    void OnCancelUpdateVersion()
    {
        if(_ForceQuit)
        {
            ATrace.Log("Don't Update Version and Quit");
            Application.Quit();
        }
        else
        {
            PIConfirmMessageViewManager.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_SERVERVERSIONCHECK);
        }
    }
    	
}
