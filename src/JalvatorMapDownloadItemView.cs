/*
 * Checks internet access when this device-info row is clicked. If online, it opens the map
 * download view; if offline, it sends the user to the system Wi-Fi settings through
 * PIShareManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoreFramework;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JalvatorMapDownloadItemView : PIDeviceInfoItemSubTableView
{
    bool isOnline = false;
    public override void OnClick()
    {
        // Runs when the request finishes and logs the connection state and the time elapsed since
        // startTime.
        StartCoroutine(CheckInternetConnection((float startTime, bool online) =>
       {
           Debug.LogFormat("连接状态:[{0}] 耗时:{1}", online, Time.time - startTime);
           isOnline = online;
           if (online)
           {
               this.ControllerInstance<JalvatorDeviceInfoController>().ViewInstance<JalvatorDeviceInfoView>()
                   .ShowMapDownloadView();
               return;
           }

           MonoSingleton<PIShareManager>.Instance.JumpToSysWifi();
       }));
    }

    /// <summary>
    /// Requests the URL set as InternetCheckUrl in AppSettings, or the built-in default, and
    /// reports online unless isError is set. The request is disposed after onDone runs.
    /// </summary>
    public IEnumerator CheckInternetConnection(Action<float, bool> onDone)
    {
        var startTime = Time.time;
        using (UnityWebRequest www = UnityWebRequest.Get(AppSettings.Get("InternetCheckUrl", "http://baidu.com")))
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

}
