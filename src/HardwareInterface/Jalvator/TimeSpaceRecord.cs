using System;
using System.IO;
using System.Text;

namespace HardwareInterface.Jalvator
{
    /// <summary>
    /// Track of a fixed-time recording: it starts with the recording and is written when the clip
    /// has been downloaded.
    /// </summary>
    public static class TimeSpaceManager
    {
        public static bool IsWriteFile;

        public static void onStartRecord()
        {
            IsWriteFile = true;
            TimeSpaceRecord.instance.StartRecord();
        }
    }

    /// <summary>
    /// Collects the locations UnityAndroidProxy reports, one line "seconds lat lon" each, into the
    /// time-location file named after the clip (clip.mp4 gives clip.txt), which JalvatorPlayerView
    /// looks for.
    /// </summary>
    public class TimeSpaceRecord
    {
        public static readonly TimeSpaceRecord instance = new TimeSpaceRecord();
        public static string VideoInfo;

        readonly StringBuilder _Track = new StringBuilder();
        DateTime _Start;

        public void StartRecord()
        {
            lock (_Track)
            {
                _Track.Length = 0;
                _Start = DateTime.UtcNow;
            }
            UnityAndroidProxy.OnLocationChanged -= OnLocationChanged;
            UnityAndroidProxy.OnLocationChanged += OnLocationChanged;
        }

        void OnLocationChanged(double lat, double lon)
        {
            lock (_Track)
            {
                _Track.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2}\n", (int)(DateTime.UtcNow - _Start).TotalSeconds, lat, lon);
            }
        }

        public void MapDataRecord()
        {
            UnityAndroidProxy.OnLocationChanged -= OnLocationChanged;
            TimeSpaceManager.IsWriteFile = false;
            string name = Path.GetFileName(VideoInfo);
            name = name.Remove(name.IndexOf('.')) + ".txt";
            lock (_Track)
            {
                File.WriteAllText(MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetTimeLocationPath(name), _Track.ToString());
            }
        }
    }
}
