using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Uti
{
    /// <summary>
    /// Fetches the server's version document with a GET request. The document lies on the share
    /// server (setting ShareServer) as /version.json; the listeners get its text, or an empty
    /// string when the request fails.
    /// </summary>
    public class HttpHelper : MonoSingleton<HttpHelper>
    {
        private static Action<string> _RspEvent;

        public static void ClearRspEvent()
        {
            _RspEvent = null;
        }

        public void GetLatestVersion(Action<string> onRsp)
        {
            _RspEvent += onRsp;
            StartCoroutine(Get(AppSettings.Get("ShareServer", "http://media-upload.example") + "/version.json"));
        }

        private IEnumerator Get(string url)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                yield return www.Send();
                string rsp = string.Empty;
                if (www.isError || www.isHttpError)
                {
                    Debug.LogFormat("version request error. url:{0} error:{1}", url, www.error);
                }
                else
                {
                    rsp = www.downloadHandler.text;
                }
                if (_RspEvent != null)
                {
                    _RspEvent(rsp);
                }
            }
        }
    }
}
