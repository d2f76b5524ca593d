/*
 * Keeps a name-keyed map of RawFile entries that records which locations (local, remote, transfer)
 * each file exists in, and builds storage paths under Application.persistentDataPath.
 * CheckLocalFiles scans the media folder and merges each found file into the map through
 * AddFileLocation. It then prunes entries with neither a local nor a remote flag, broadcasts a
 * notification and returns the local subset. Listing methods group entries by creation day and
 * order days and files by File_Order, which Awake loads from PlayerPrefs and SetFileOrder
 * persists. Init and Deinit reset the map, the online flag and the connected device. The class
 * also wraps disk-space queries and a few PlayerPrefs-backed settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using HardwareInterface;

namespace HardwareInterface
{
public class LocalDeviceServiceBase : ServiceBase
{
    /// <summary>
    /// Each directory and file constant starts with a slash so it can be appended straight onto the
    /// persistent data path or another constant; for example, MAIN_DIR + MEDIA_DIR gives
    /// "/main/media".
    /// </summary>
    protected static string MAIN_DIR = "/main";
    protected static string DATA_FILE = "/data.txt";
    protected static string MEDIA_DIR = "/media";
    protected static string UPDATE_DIR = "/update";
    protected static string THUMB_DIR = "/thumb";
    protected static string DOWNLOAD_DIR = "/download";
    protected static string CACHE_DIR = "/cache";
    protected static string EVENT_DIR = "/event";
    protected static string TIME_LOCATION_DIR = "/time-location";

    /// <summary>
    /// Holds 0 or 1 once SetFileOrder has clamped it. 0 lists days newest first and each day's
    /// files in RawFile's own sort order; 1 reverses both.
    /// </summary>
    protected int File_Order = 0;

    [HideInInspector]
    protected RawDevice _ConnectedDevice;
    [HideInInspector]
    public bool _IsOnline = false;

    protected string XTAG_UID = "uid";
    protected string XTAG_SSID = "ssid";
    protected string XTAG_SSIDPWD = "ssidpwd";
    protected string XTAG_VERSION = "version";

    /// <summary>
    /// Marker substring for partially downloaded files. CheckLocalFiles skips any media file whose
    /// full path contains it, and GetTempTag hands it out to other code.
    /// </summary>
    protected string DL_TMP_TAG = "_DLTMP";

    protected string DEVICE_IPADDR = AppSettings.Get("device_ipaddr", "http://192.168.100.1:80");

    /// <summary>
    /// When non-empty, GetMediaPath returns this value as it stands, ignoring its file argument and
    /// creating no directory.
    /// </summary>
    protected string SELECT_MEDIAPATH = string.Empty;

    [HideInInspector]
    public Dictionary<string, RawFile> _FilesStateShot = new Dictionary<string, RawFile>();

    [HideInInspector]
    public long size_left = long.MaxValue;
    [HideInInspector]
    public long size_total = long.MaxValue;

    /// <summary>
    /// No separator is inserted, so filepath needs its own leading slash to form a valid URL after
    /// the host and port.
    /// </summary>
    public string GetDownloadServerUrl(string filepath = "")
    {
        
        return DEVICE_IPADDR + filepath;
    }

    /// <summary>
    /// Creates the folder on first use so callers can write to the returned path; with the default
    /// empty file the result is the directory itself, ending in "/".
    /// </summary>
    public string GetMainPath(string file = "")
    {
        string main_path = Application.persistentDataPath + MAIN_DIR + "/";
        checkDir(main_path);
        return main_path + file;
    }

    public string GetDataFilePath()
    {
        // Unlike GetMainPath, this does not create the main folder.
        return Application.persistentDataPath + MAIN_DIR + DATA_FILE;
    }

    public string GetMediaPath(string file = "")
    {
        if (SELECT_MEDIAPATH.IsNullOrEmpty())
        {
            string media_path = Application.persistentDataPath + MAIN_DIR + MEDIA_DIR + "/";
            checkDir(media_path);
            return media_path + file;
        }
        else
        {
            return SELECT_MEDIAPATH;
        }
    }
    public void SetMediaPath(string path)
    {
        SELECT_MEDIAPATH = path;
    }

    public string GetCachePath(string file = "")
    {
        string path = Application.persistentDataPath + MAIN_DIR + CACHE_DIR + "/";
        checkDir(path);
        return path + file;
    }
    public string GetEventPath(string file = "")
    {
        string path = Application.persistentDataPath + MAIN_DIR + EVENT_DIR + "/";
        checkDir(path);
        return path + file;
    }

    public string GetThumbPath(string file = "")
    {
        string path = Application.persistentDataPath + MAIN_DIR + THUMB_DIR + "/";
        checkDir(path);
        return path + file;
    }

    public string GetTimeLocationPath(string file = "")
    {
        string path = Application.persistentDataPath + MAIN_DIR + TIME_LOCATION_DIR + "/";
        checkDir(path);
        return path + file;
    }

    /// <summary>
    /// GetUpdatePath and GetDonwloadPath build their paths without calling checkDir, so their
    /// directories are not created here.
    /// </summary>
    public string GetUpdatePath(string file = "")
    {
        return Application.persistentDataPath + MAIN_DIR + UPDATE_DIR + "/" + file;
    }

    public string GetDonwloadPath(string file = "")
    {
        return Application.persistentDataPath + MAIN_DIR + DOWNLOAD_DIR + "/" + file;
    }

    
    public string GetTempTag()
    {
        return DL_TMP_TAG;
    }
    




    #region 文件系统操作
    /// <summary>
    /// Directory.CreateDirectory also creates any missing parents, so asking for "/main/media/"
    /// works before "/main/" exists.
    /// </summary>
    private void checkDir(string filePath)
    {
        if (filePath == null)
        {
            Debug.LogError("checkDir() filePath == null!");
        }
        if (!Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
        }
    }
    #endregion
    /// <summary>
    /// Restores the persisted sort order before any listing runs; with no stored key it keeps the
    /// field's initial 0.
    /// </summary>
    protected virtual void Awake()
    {
        File_Order = GetFileOrder();
    }

    /// <summary>
    /// Init and Deinit leave the service in the same empty, offline state, so a later
    /// CheckLocalFiles rebuilds the map from scratch.
    /// </summary>
    public override void Init()
    {
        _IsOnline = false;
        _FilesStateShot.Clear();
        _ConnectedDevice = null;
    }

    public override void Deinit()
    {
        _IsOnline = false;
        _FilesStateShot.Clear();
        _ConnectedDevice = null;
    }

    public List<RawFile> CheckLocalFiles()
    {
        // If SetMediaPath has set a custom path, that path is scanned instead of the default media
        // folder.
        string path = GetMediaPath(string.Empty);
        HardwareInterfaceManager.checkDir(path);

        DirectoryInfo m_dir = new DirectoryInfo(path);
        if (m_dir.Exists)
        {
            // On case-insensitive file systems "*.mp4" and "*.MP4" match the same files, so a file
            // can appear twice in the list. Both passes then update the same map entry, because
            // entries are keyed by name.
            List<FileInfo> file_list = new List<FileInfo>(m_dir.GetFiles("*.mp4"));
            file_list.AddRange(m_dir.GetFiles("*.jpg"));
            file_list.AddRange(m_dir.GetFiles("*.MP4"));
            file_list.AddRange(m_dir.GetFiles("*.JPG"));
            file_list.AddRange(m_dir.GetFiles("*.png"));
            file_list.AddRange(m_dir.GetFiles("*.PNG"));
            // Drops any file whose name contains "VR_" anywhere, not only as a prefix.
            file_list.RemoveAll((FileInfo f) => { return f.Name.Contains("VR_"); });
            if (file_list.Count > 0)
            {
                file_list.Sort(delegate(FileInfo x, FileInfo y)
                {
                    return x.Name.CompareTo(y.Name);
                });
                for (int i = 0; i < file_list.Count; ++i)
                {
                    //过滤掉临时文件  有_DLTMP 的文件
                    if ((file_list[i].FullName).Contains(DL_TMP_TAG))
                        continue;

                    string name = file_list[i].Name;
                    RawFile raw_file;
                    // Reuses an existing entry so its remote flag and URL survive; only size,
                    // editing state and local path are refreshed.
                    if ((raw_file = GetFile(name)) == null)
                        raw_file = new RawFile(name);
                    raw_file.setSize(file_list[i].Length);
                    raw_file.setEditing(false);
                    raw_file.setLocation(file_list[i].FullName);
                    // Creation time and thumbnail path come from the remote device service, so
                    // that service must already be available. The creation time later decides the
                    // day group in GetFilesDicByCreateDay.
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetFileCreateTime(raw_file);
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetLocalThumbFullPathNameByFileName(raw_file);  
                    // For a known name this adds the Local flag and copies the path onto the
                    // stored entry; for a new name it stores raw_file itself. Pruning also runs
                    // once per file.
                    AddFileLocation(RawFile.LocationFlags.Local, raw_file);
                }
            }
        }
        else
        {
            UnityEngine.Debug.LogFormat("media Path error:{0}", path);
        }
        // Prunes entries that carry neither a local nor a remote flag. The scan itself only adds
        // Local flags and never clears them.
        ClearNotExist();
        // Listeners are notified before the coroutine starts and before the local list is
        // returned.
        CoreFramework.Simple_Msg.Send<N_Broadcast_GetLocalFiles>();
        StartCoroutine(CheckLORVEVEXAndroidMedia());
        return GetLocalFiles();
    }

    IEnumerator CheckLORVEVEXAndroidMedia()
    {
        yield return null;
    }

    public long GetLocalTotalSize()
    {
        return PiMessage.GetTotalDiskSpace();
    }

    /// <summary>
    /// On Android the size is formatted by android.text.format.Formatter.formatFileSize, and in the
    /// Windows editor by the manager's formatter. Other platforms return "0G", although size_total
    /// is still updated.
    /// </summary>
    public string GetLocalTotalSizeString()
    {
        size_total = GetLocalTotalSize();
        if (Application.platform == RuntimePlatform.Android)
        {
            return new AndroidJavaClass("android.text.format.Formatter").CallStatic<string>("formatFileSize", PiMessage.mCurrentActivity, size_total);
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return HardwareInterfaceManager.FormatFileSize(size_total);
        }
        else
            return "0G";
    }

    public long GetLocalAvailableSize()
    {
        return PiMessage.GetFreeDiskSpace();
    }

    public string GetLocalAvailableSizeString()
    {
        // Same platform split as GetLocalTotalSizeString, here applied to free space and
        // size_left.
        size_left = GetLocalAvailableSize();

        if (Application.platform == RuntimePlatform.Android)
        {
            return new AndroidJavaClass("android.text.format.Formatter").CallStatic<string>("formatFileSize", PiMessage.mCurrentActivity, size_left);
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {            
            return HardwareInterfaceManager.FormatFileSize(size_left);
        }
        else
            return "0G";
    }

    //整理掉目前情况的raw文件，更新是否有联网的raw文件
    private void ClearNotExist()
    {
        // Keys are collected first because removing from a Dictionary while enumerating it throws
        // InvalidOperationException.
        List<string> rm = new List<string>();

        foreach (var v in _FilesStateShot)
        {
            if (!v.Value.LocalExist() &&
                !v.Value.RemoteExist())
            {
                rm.Add(v.Key);
            }
        }
        foreach (var rm_v in rm)
        {
            _FilesStateShot.Remove(rm_v);
        }
    }

    /// <summary>
    /// Empties the map using the same collect-then-remove pass as ClearNotExist.
    /// </summary>
    public void ClearAll()
    {
        List<string> rm = new List<string>();

        foreach (var v in _FilesStateShot)
        {
            rm.Add(v.Key);
        }

        foreach (var rm_v in rm)
        {
            _FilesStateShot.Remove(rm_v);
        }
    }

    /// <summary>
    /// Flattens the day groups in their sorted order, so the result is ordered by day and then
    /// within each day, with both directions following File_Order.
    /// </summary>
    public List<RawFile> GetFiles(RawFile.LocationFlags loc, RawFile.FileType type)
    {
        HashMap<string, List<RawFile>> key_files_kv = GetFilesDicByCreateDay(loc, type);

        List<RawFile> files = new List<RawFile>();
        for (int key_i= 0; key_i < key_files_kv.GetCount(); key_i++)
        {
            List<RawFile> day_files = key_files_kv.GetValueFromKeyIndex(key_i);
            foreach (RawFile rf in day_files)
            {
                files.Add(rf);
            }
        }
        return files;
    }
    /// <summary>
    /// Returned in dictionary enumeration order, not sorted.
    /// </summary>
    public List<RawFile> GetLocalFiles()
    {
        List<RawFile> files = new List<RawFile>();
        foreach (var v in _FilesStateShot)
        {
            if (v.Value.LocalExist())
            {
                files.Add(v.Value);
            }
        }
        return files;
    }

    public List<RawFile> GetRemoteFiles()
    {
        List<RawFile> files = new List<RawFile>();
        foreach (var v in _FilesStateShot)
        {
            if (v.Value.RemoteExist())
            {
                files.Add(v.Value);
            }
        }
        return files;
    }

    public RawFile GetFile(string name)
    {
        if (_FilesStateShot.ContainsKey(name))
        {
            return _FilesStateShot[name];
        }
        return null;
    }

    /// <summary>
    /// Both orders select the same file: the newest day's group and, within it, the element
    /// RawFile's sort places first (index 0 for order 0; the last index after reversal for order
    /// 1). Only the order-1 branch checks outfiles for null, returning -1.
    /// </summary>
    public void GetLatestFile(RawFile.LocationFlags loc, RawFile.FileType type, out List<RawFile> outfiles, out int index)
    {

        HashMap<string, List<RawFile>> key_files_kv = GetFilesDicByCreateDay(loc, type);
        if (File_Order == 0)
        {
            outfiles = key_files_kv.GetValueFromKeyIndex(0);
        }
        else
        {
            outfiles = key_files_kv.GetValueFromKeyIndex(key_files_kv.GetCount() - 1);
        }


        if (File_Order == 0)
        {
            index = 0;
        }
        else if (outfiles == null)
        {
            index = -1;
        }
        else
        {
            index = outfiles.Count - 1;
        }
    }

    /// <summary>
    /// The type test is bitwise, so an entry is kept when its type shares any bit with type, and a
    /// combined mask selects several kinds. Keys are day strings from getCreateTimeDayString,
    /// parsed back by getCreateTimeByDayString to sort them.
    /// </summary>
    public HashMap<string, List<RawFile>> GetFilesDicByCreateDay(RawFile.LocationFlags loc, RawFile.FileType type)
    {
        HashMap<string, List<RawFile>> date_key_files_kv = new HashMap<string, List<RawFile>>();

 
        foreach (var v in _FilesStateShot)
        {
            if (v.Value.ExistInLocation(loc) && 
                (( (int)v.Value.getType() & (int)type) > 0)
                )
            {
                string createTime = v.Value.getCreateTimeDayString();
                // The first file of a day creates that day's list; later files on the same day are
                // appended to it.
                if (date_key_files_kv.ContainsKey(createTime))
                {
                    date_key_files_kv.GetValueFromKey(createTime).Add(v.Value);
                }
                else
                {
                    date_key_files_kv.Add(createTime, new List<RawFile>());
                    date_key_files_kv.GetValueFromKey(createTime).Add(v.Value);
                }
            }
        }
        //根据日进行排序,顺序，必须先日期，之后才是小时和分钟
        date_key_files_kv.SortByKey(delegate (string left, string right) {
            DateTime l_time = RawFile.getCreateTimeByDayString(left);
            DateTime r_time = RawFile.getCreateTimeByDayString(right);

            if (l_time < r_time)
                return 1;
            else if (l_time > r_time)
                return -1;
            else
                return 0;
        });
        // Order 1 flips the days to oldest first.
        if (File_Order == 1)
            date_key_files_kv.ReverseKey();
        for (int key_i = 0; key_i < date_key_files_kv.GetCount(); key_i++)
        {
            List<RawFile> day_files = date_key_files_kv.GetValueFromKeyIndex(key_i);
            // Sorts in place on the lists held by the map, using RawFile's own comparison, so the
            // returned map carries the ordered lists.
            day_files.Sort();
            if (File_Order == 1)
                day_files.Reverse();
        }    
        return date_key_files_kv;
    }


    /// <summary>
    /// Matches by name rather than by reference and returns the first hit, or -1 when there is
    /// none.
    /// </summary>
    public int GetFileIndexInList(List<RawFile> list, RawFile file)
    {
        for (int index= 0 ;index < list.Count; index++)
        {
            if (file.getName() == list[index].getName())
            {
                return index;
            }
        }
        return -1;
    }

    /// <summary>
    /// GetTransferFile, GetLocalFile and GetRemoteFile return null both for an unknown key and for
    /// a known file that lacks the requested location flag.
    /// </summary>
    public RawFile GetTransferFile(string key)
    {
        if (_FilesStateShot.ContainsKey(key) &&
            _FilesStateShot[key].ExistInLocation(RawFile.LocationFlags.Transfer))
        {
            return _FilesStateShot[key];
        }
        return null;
    }

    public RawFile GetLocalFile(string key)
    {
        if (_FilesStateShot.ContainsKey(key) &&
            _FilesStateShot[key].LocalExist())
        {
            return _FilesStateShot[key];
        }
        return null;
    }

    public RawFile GetRemoteFile(string key)
    {
        if (_FilesStateShot.ContainsKey(key) &&
            _FilesStateShot[key].RemoteExist())
        {
            return _FilesStateShot[key];
        }
        return null;
    }

    /// <summary>
    /// For an existing name, the incoming object contributes only its local path (for Local) or its
    /// URL (for Remote); for other locations only the flag is added. Callers should use the
    /// returned stored instance, which may differ from the argument.
    /// </summary>
    public RawFile AddFileLocation(RawFile.LocationFlags loc, RawFile file)
    {
        string key = file.getName();

        if (_FilesStateShot.ContainsKey(key))
        {
            _FilesStateShot[key].AddLocation(loc);
            if (loc == RawFile.LocationFlags.Local)
            {
                _FilesStateShot[key].setLocation(file.getLocation());
            }
            else if (loc == RawFile.LocationFlags.Remote)
            {
                _FilesStateShot[key].setUrl(file.getUrl());
            }
        }
        else
        {
            file.AddLocation(loc);
            _FilesStateShot[key] = file;

        }
        ClearNotExist();
        return _FilesStateShot[key];
    }

    /// <summary>
    /// Unknown names are ignored. Removing the last of Local and Remote makes the following
    /// ClearNotExist delete the entry.
    /// </summary>
    public void RemoveFileLocation(RawFile.LocationFlags loc, RawFile file)
    {
        string key = file.getName();

        if (_FilesStateShot.ContainsKey(key))
        {
            _FilesStateShot[key].RemoveLocation(loc);
            ClearNotExist();
        }
    }

    /// <summary>
    /// Syncs one location flag with an authoritative list: names in fromlist gain loc, and every
    /// other entry loses it. Files in fromlist that are not already in the map are not added, and
    /// no pruning runs here.
    /// </summary>
    public void AddLocationInListAndRemoveLocationNotInList(List<RawFile> fromlist, RawFile.LocationFlags loc)
    {
        List<string> all_right_name_list= new List<string>();
        foreach (RawFile rf in fromlist)
        {
            all_right_name_list.Add(rf.getName());
        }
        foreach (var v in _FilesStateShot)
        {
            if (all_right_name_list.Contains(v.Key))
            {
                v.Value.AddLocation(loc);
            }
            else
            {//移除所有不对的位置
                v.Value.RemoveLocation(loc);
            }
        }
    }


    public void SetFileOrder(int order)
    {
        // Mathf.Clamp01 takes the int as a float, so any negative value becomes 0 and any value of
        // 1 or more becomes 1; for example, 5 gives 1. The result is persisted under "File_Order".
        File_Order = (int)Mathf.Clamp01(order);
        PlayerPrefs.SetInt("File_Order", File_Order);
    }

    public int GetFileOrder()
    {
        // Falls back to the current field value when nothing has been stored.
        return PlayerPrefs.GetInt("File_Order", File_Order);
    }

    public void SetMapType(int map)
    {
        // The map type and velocity unit are stored in PlayerPrefs as raw ints under "map" and
        // "velocityUnit", and each defaults to 0 when unset.
        PlayerPrefs.SetInt("map", map);
    }
    public int GetMapType()
    {
        return PlayerPrefs.GetInt("map", 0);
    }
    public void SetVelocityUnit(int unit)
    {
        PlayerPrefs.SetInt("velocityUnit", unit);
    }
    public int GetVelocityUnit()
    {
        return PlayerPrefs.GetInt("velocityUnit", 0);
    }
    #region Connect Info
    public RawDevice GetConnectedDevice()
    {
        return _ConnectedDevice;
    }

    public void SetConnectDevice(string ssid, string ssidpwd, string firmware_versio)
    {
        _ConnectedDevice = new RawDevice();
    }

    public void SetConnectDevice(RawDevice dv)
    {
        _ConnectedDevice = dv;
    }

    #endregion
}
}
