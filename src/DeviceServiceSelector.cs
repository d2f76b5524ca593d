using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

public static class DeviceServiceSelector
{
    public static string CurrentDeviceServiceName = string.Empty;

    public static void SetDeviceService(string servicename)
    {
        PlayerPrefs.SetString("servicename", servicename);
        Debug.LogFormat("servicename:{0}", PlayerPrefs.GetString("servicename"));
        PlayerPrefs.Save();
        AppInfoConfig.Instance.Init("Xml/Hardware/Series/" + servicename + "/appinfo");
#if UNITY_ANDROID
        string serviceFilename = string.Format("{0}/deviceservice.bytes", Application.persistentDataPath);
        if (File.Exists(serviceFilename))
        {
            File.Delete(serviceFilename);
        }
        FileStream fs = new FileStream(serviceFilename, FileMode.CreateNew);
        UnicodeEncoding uniEncoding = new UnicodeEncoding();
        byte[] bytesToWrite = uniEncoding.GetBytes(servicename);

        BinaryWriter writer = new BinaryWriter(fs);
        writer.Write(bytesToWrite);
        writer.Close();

        fs.Close();
#endif
    }

    public static IEnumerator GetDeviceService()
    {
        yield return new WaitForEndOfFrame();
        var persistentfile = string.Format("{0}/deviceservice.bytes", Application.persistentDataPath);
        var versionfilepath = File.Exists(persistentfile) ? "file://" + persistentfile : AssetBundlePlatformPathManager.GetStreamingAssetsPathForWWW("/deviceservice.bytes");
        var w = new WWW(versionfilepath);
        yield return w;
        var arr = w.bytes;
        var converter = new UnicodeEncoding();
        var str = converter.GetString(arr);
        CurrentDeviceServiceName = str;
    }
}
