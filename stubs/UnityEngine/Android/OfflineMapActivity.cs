// Stand-in for the app's Android activity on its offline map side (the map SDK behind it). The places
// are the lines "<name> <size> [province]" of the file $APP_MAP_PLACES names, which the tester writes;
// getAllCitiesAndProvinces answers them as a JSON array of {name, size, isProvince}. startDownloadMap of
// a listed place reports to the proxy given by setUnityAndroidProxy, through
// onOfflineMapDownloadProgress(status, progress, name): 2 (waiting), 0 (loading) at 0, 50 and 100, then
// 4 (done); an unlisted one gets -1. removeDownloadedMap reports onRemove(true, name, "") for a
// downloaded place, which it drops, else onRemove(false, name, "not downloaded"). Each report is logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    class OfflineMapActivity : AndroidJavaObject
    {
        static OfflineMapActivity s_Current;
        readonly string m_Places;
        readonly HashSet<string> m_Downloaded = new HashSet<string>();
        AndroidJavaProxy m_Proxy;

        OfflineMapActivity(string places) : base("com.unity3d.player.UnityPlayerActivity") { m_Places = places; }

        // One per places file: another file starts with nothing downloaded.
        internal static OfflineMapActivity Current
        {
            get
            {
                string places = Environment.GetEnvironmentVariable("APP_MAP_PLACES");
                if (string.IsNullOrEmpty(places)) return null;
                if (s_Current?.m_Places != places) s_Current = new OfflineMapActivity(places);
                return s_Current;
            }
        }

        IEnumerable<string[]> Places() => File.ReadAllLines(m_Places)
            .Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length >= 2);

        public override void Call(string methodName, params object[] args)
        {
            if (methodName == "setUnityAndroidProxy") m_Proxy = (AndroidJavaProxy)args[0];
            else if (methodName == "startDownloadMap") Download((string)args[0]);
            else if (methodName == "removeDownloadedMap") Remove((string)args[0]);
        }

        public override T Call<T>(string methodName, params object[] args) =>
            methodName == "getAllCitiesAndProvinces" && JsonSerializer.Serialize(Places().Select(w =>
                new { name = w[0], size = w[1], isProvince = w.Length > 2 && w[2] == "province" })) is T json ? json : default;

        void Download(string name)
        {
            if (!Places().Any(w => w[0] == name))
            {
                Report("onOfflineMapDownloadProgress", -1, 0, name);
                return;
            }
            Report("onOfflineMapDownloadProgress", 2, 0, name);
            for (int progress = 0; progress <= 100; progress += 50) Report("onOfflineMapDownloadProgress", 0, progress, name);
            m_Downloaded.Add(name);
            Report("onOfflineMapDownloadProgress", 4, 100, name);
        }

        void Remove(string name)
        {
            bool removed = m_Downloaded.Remove(name);
            Report("onRemove", removed, name, removed ? "" : "not downloaded");
        }

        void Report(string method, params object[] args)
        {
            Debug.Log("Offline map stand-in > " + method + " " + string.Join(" ", args));
            m_Proxy?.Invoke(method, args);
        }
    }
}
