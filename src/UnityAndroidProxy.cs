/*
 * Receives calls from Java through AndroidJavaProxy and forwards each one to a matching static C#
 * Action. Every handler logs and returns when its Action is null, so events that arrive before a
 * subscriber exists are dropped.
 */
using System;
using UnityEngine;

public class UnityAndroidProxy : AndroidJavaProxy
{
        /// <summary>
        /// The string names the Java interface this proxy implements, and incoming calls are
        /// matched by name to the lower-camel-case methods below.
        /// </summary>
        public UnityAndroidProxy() : base("com.pi.galmeno.androidjavaproxy.UnityAndroidProxy")
        {
        }

        /// <summary>
        /// Static, so every proxy instance raises the same subscribers; assigning with = replaces
        /// earlier handlers, while += adds to them.
        /// </summary>
        public static Action<double, double> OnLocationChanged;
        public static Action<float> OnSpeedChanged;
        /// <summary>
        /// 离线地图下载进度
        /// </summary>
        public static Action<int, int, string> OnOfflineMapDownloadProgress;
        /// <summary>
        /// 删除离线地图回调
        /// </summary>
        public static Action<bool, string, string> OnRemove;

        public void onLocationChanged(double lat, double lon)
        {
            if (OnLocationChanged == null)
            {
                Debug.LogFormat("LocationChangeProxy onChange null");
                return;
            }
            OnLocationChanged(lat, lon);
        }
        public void onSpeedChanged(float speed)
        {
            if (OnSpeedChanged == null)
            {
                Debug.LogFormat("LocationChangeProxy OnSpeedChanged null");
                return;
            }
            OnSpeedChanged(speed);
        }
        /// <summary>
        /// 离线地图下载进度
        /// </summary>
        /// <param name="status">-1:as unzip,-2:as unzip fail;0~1000:Progress</param>
        /// <param name="progress"></param>
        /// <param name="name"></param>
        public void onOfflineMapDownloadProgress(int status, int progress,string name)
        {
            if (OnOfflineMapDownloadProgress == null)
            {
                Debug.LogFormat("LocationChangeProxy OnOfflineMapDownloadProgress null");
                return;
            }
            // Passes all three arguments through unchanged, with no range check on status or
            // progress.
            OnOfflineMapDownloadProgress(status, progress,name);
        }
        /// <summary>
        /// 删除离线地图回调
        /// </summary>
        /// <param name="success"></param>
        /// <param name="name">删除离线地图包名称</param>
        /// <param name="describe">删除描述信息</param>
        public void onRemove(bool success,string name,string describe)
        {
            if (OnRemove == null)
            {
                Debug.LogFormat("LocationChangeProxy OnRemove null");
                return;
            }
            OnRemove(success, name, describe);
        }
}
