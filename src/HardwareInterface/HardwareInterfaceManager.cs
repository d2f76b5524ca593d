/*
 * Picks one remote device service from the child objects, activates it, and initializes it
 * together with the local device service and the UI state cache service that sit on this same
 * object. Start gathers every remote service child, including inactive ones, so that
 * SwitchHardware can turn them on and off by GameObject name. Init must run before Deinit,
 * Req_Command, GetConnectDevice or any remote call, because it is what fills the service fields.
 * File deletion clears the local file, its cached copy and its thumbnail, or asks the remote
 * device to delete. Every remote delete response is turned into a success broadcast.
 */
using CoreFramework;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace HardwareInterface
{
    public class HardwareInterfaceManager : MonoSingleton<HardwareInterfaceManager>
    {
        /// <summary>
        /// Every RemoteServiceInterface under this object, active or not, collected once in Start;
        /// SwitchHardware matches entries by their GameObject name.
        /// </summary>
        private RemoteServiceInterface[] _RomoteDeviceServiceArr;
        /// <summary>
        /// Remote service of the currently active child; it is set only by Init and stays null
        /// until then.
        /// </summary>
        private RemoteServiceInterface _RemoteDeviceService;
        private LocalDeviceServiceBase _LocalDeviceService;
        private UIStateCacheServiceBase _UIStateCacheService;

        void Start()
        {
            // Registered here and removed in OnDestroy, so the callback never outlives this
            // component.
            CoreFramework.Message.AddListener<RSP_DELETE_FILE_CMD>(OnRemoteFileDeleteCallback);
            // The true argument includes inactive children, which matters because Init leaves all
            // but one child deactivated.
            _RomoteDeviceServiceArr = gameObject.GetComponentsInChildren<RemoteServiceInterface>(true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            CoreFramework.Message.RemoveListener<RSP_DELETE_FILE_CMD>(OnRemoteFileDeleteCallback);
        }

        /// <summary>
        /// Deactivates every child, then activates only the child named after the current service
        /// name. After that it initializes the remote, local and cache services in that order.
        /// </summary>
        public void Init()
        {
            for (int i = 0; i < this.transform.childCount; i++)
            {
                Transform child = this.transform.GetChild(i);
                child.gameObject.SetActive(false);
            }
            // Example: a current name of "Foo" looks up the child "FooService". If no child has
            // that name, FindChild returns null and the next line throws.
            Transform item = this.transform.FindChild(DeviceServiceSelector.CurrentDeviceServiceName + "Service");
            item.gameObject.SetActive(true);

            // GetComponentInChildren without includeInactive skips inactive objects, so this finds
            // the service on the child just activated, or one on this object itself.
            _RemoteDeviceService = this.GetComponentInChildren<RemoteServiceInterface>();
            _RemoteDeviceService.Init();
            // The local and cache services are looked up on this GameObject rather than on a
            // child, so a hardware switch re-initializes the same components.
            _LocalDeviceService = this.GetComponent<LocalDeviceServiceBase>();
            _LocalDeviceService.Init();
            _UIStateCacheService = this.GetComponent<UIStateCacheServiceBase>();
            _UIStateCacheService.Init();
        }

        /// <summary>
        /// Tears down all three services. It dereferences the fields directly, so it relies on Init
        /// having run first.
        /// </summary>
        public void Deinit()
        {
            _RemoteDeviceService.Deinit();
            _LocalDeviceService.Deinit();
            _UIStateCacheService.Deinit();
        }

        /// <summary>
        /// Only the remote service is re-initialized; the local and cache services keep their
        /// state.
        /// </summary>
        public void ReInit()
        {
            _RemoteDeviceService.ReInit();
        }

        public void ReDeinit()
        {
            _RemoteDeviceService.ReDeinit();
        }

        /// <summary>
        /// Expects a child GameObject name ending in "Service". Example: "FooService" deinitializes
        /// the current services, activates FooService and deactivates its siblings, sets the
        /// current name to "Foo", then calls Init, which re-selects the same child. A name shorter
        /// than "Service" makes Substring throw.
        /// </summary>
        public void SwitchHardware(string name)
        {
            // Unity's object bool test is false for a null or destroyed component. Switching to
            // the hardware that is already active does nothing.
            if (_RemoteDeviceService && _RemoteDeviceService.gameObject.name == name)
            {
                return;
            }
            Deinit();
            foreach (RemoteServiceInterface item in _RomoteDeviceServiceArr)
            {
                if (item.gameObject.name == name)
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
            // Init activates the child of the selected service name, so the name follows the switch.
            DeviceServiceSelector.CurrentDeviceServiceName = name.Substring(0, name.Length - "Service".Length);
            Init();
        }

        /// <summary>
        /// Forwards the command and its argument array unchanged to whichever remote service Init
        /// selected.
        /// </summary>
        public void Req_Command(ENUM_COMMAND_DEF cmd, params object[] arr)
        {
            _RemoteDeviceService.Send(cmd, arr);
        }

        public void Req_Record_Quality()
        {

        }

        public void Req_Record_Quality(int x, int y)
        {

        }

        public RemoteServiceInterface GetRemoteDeviceService()
        {
            return _RemoteDeviceService;
        }

        public LocalDeviceServiceBase GetLocalDeviceService()
        {
            return _LocalDeviceService;
        }

        public UIStateCacheServiceBase GetUIStateCacheService()
        {
            return _UIStateCacheService;
        }

        /// <summary>
        /// Reports offline until Init has found a local device service.
        /// </summary>
        public bool IsOnline()
        {
            if (_LocalDeviceService == null)
            {
                return false;
            }
            return _LocalDeviceService._IsOnline;
        }

        /// <summary>
        /// Does nothing before Init. Only a change to offline, with showconnectview left true,
        /// sends the broadcast; going online only logs.
        /// </summary>
        public void SetOnline(bool b, bool showconnectview = true)
        {
            if (_LocalDeviceService)
            {
                _LocalDeviceService._IsOnline = b;
                Debug.LogFormat("setOnline:{0}", b);
                if (b == false && showconnectview)
                {
                    CoreFramework.Bool_Base_Msg.Send<N_Broadcast_SetOnline>(b);
                }
            }
        }

        /// <summary>
        /// Has no null check, so it needs Init to have set the local service.
        /// </summary>
        public RawDevice GetConnectDevice()
        {
            return _LocalDeviceService.GetConnectedDevice();
        }

        /// <summary>
        /// Coroutine that yields one frame at a time until a service name has been chosen, then
        /// asks the remote service to switch.
        /// </summary>
        public IEnumerator SwitchToSceneEntity()
        {
            while (DeviceServiceSelector.CurrentDeviceServiceName == string.Empty)
            {
                yield return 0;
            }
            _RemoteDeviceService.SwitchToSceneEntity();
        }

        /// <summary>
        /// The response's contents are not read; every delete response is broadcast as a success.
        /// </summary>
        private void OnRemoteFileDeleteCallback(RSP_DELETE_FILE_CMD msg)
        {
            CoreFramework.Message.Send(new N_Broadcast_DeleteRemoteFile
            {
                _Success = true
            });
        }

        /// <summary>
        /// Maps 0 to 1 and any other value, such as 1 or -5, to 0.
        /// </summary>
        public static int getOppValue(int value)
        {
            if (value == 0)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// A null path is logged but not returned on. Directory.CreateDirectory then throws
        /// ArgumentNullException. An existing directory is left as it is.
        /// </summary>
        public static void checkDir(string filePath)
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

        /// <summary>
        /// 获取文件的扩展名不带 .
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string getExtensionName(string filename)
        {
            // Example: "clip.mp4" gives "mp4". "clip." and "clip" have no text after a dot, so the
            // whole input comes back. Null or "" gives an empty string.
            if ((filename != null) && (filename.Length > 0))
            {
                int i = filename.LastIndexOf('.');

                if ((i > -1) && (i < (filename.Length - 1)))
                {
                    return filename.Substring(i + 1);
                }
            }
            else
            {
                return string.Empty;
            }
            return filename;
        }

        /// <summary>
        /// 获取去掉后缀名的文件名
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>file</returns>
        public static string getFileNameNoExFromPath(string filename)
        {
            // Backslashes become slashes first. Example: "C:\d\clip.mp4" becomes "C:/d/clip.mp4",
            // where i=4 and j=9, so Substring(5, 4) gives "clip". Without a dot, the
            // slash-normalized full path is returned.
            if ((filename != null) && (filename.Length > 0))
            {
                filename = filename.Replace("\\", "/");
                int i = filename.LastIndexOf('/');
                int j = filename.LastIndexOf('.');
                if ((j > -1) && (j < filename.Length))
                {
                    return filename.Substring(i + 1, j - i - 1);
                }
            }
            return filename;
        }

        /// <summary>
        /// 获取去掉后缀名的文件名
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>path/file</returns>
        public static string getFileNameNoEx(string filename)
        {
            // Cuts at the last dot and keeps any directory part, so "d/clip.mp4" gives "d/clip".
            // Input without a dot is returned unchanged.
            if ((filename != null) && (filename.Length > 0))
            {
                int i = filename.LastIndexOf('.');

                if ((i > -1) && (i < (filename.Length)))
                {
                    return filename.Substring(0, i);
                }
            }
            return filename;
        }

        /// <summary>
        /// Splits on backslashes only: "a\b\c.mp4" gives "c.mp4", while a path that uses forward
        /// slashes comes back whole.
        /// </summary>
        public static string getFileNameFromAllPath(string allpath)
        {
            string[] strArr = null;
            string name = null;
            if ((allpath != null) && (allpath.Length > 0))
            {
                strArr = allpath.Split('\\');
                int count = strArr.Length - 1;
                name = strArr[count];
                return name;
            }
            return allpath;
        }

        /// <summary>
        /// Bytes to megabytes, rounded to two decimals. Example: 1,572,864 gives 1.5, so "1.5M";
        /// 5,242,880 gives "5M" with no trailing zeros.
        /// </summary>
        public static string getFileSizeInByte2M(long size)
        {
            string fileSizeStr = string.Empty;
            float sizef = 0;

            sizef = size / 1024f / 1024f;///M
            sizef = Mathf.Round(sizef * 100) / 100;

            fileSizeStr = sizef + "M";

            return fileSizeStr;
        }

        /// <summary>
        /// Divides by 1024 only once, so the input is treated as megabytes. Example: 2048 gives
        /// "2GB".
        /// </summary>
        public static string getFileSizeInM2G(long size)
        {
            string fileSizeStr = string.Empty;
            float sizef = 0;

            sizef = (float)(size / 1024.0);///M
            sizef = Mathf.Round(sizef * 100) / 100;

            fileSizeStr = sizef + "GB";

            return fileSizeStr;
        }

        /// <summary>
        /// Bytes to gigabytes, rounded to two decimals. Example: 1,610,612,736 gives "1.5G".
        /// </summary>
        public static string FormatFileSize(long size)
        {
            string fileSizeStr = string.Empty;
            float sizef = 0;

            sizef = size / 1024f / 1024f / 1024f;
            sizef = Mathf.Round(sizef * 100) / 100;

            fileSizeStr = sizef + "G";

            return fileSizeStr;
        }

        /// <summary>
        /// Moves the file with File.Move, so the source is gone afterwards. An existing destination
        /// is deleted first and a missing destination directory is created. It returns false when
        /// the source is missing or the move throws.
        /// </summary>
        public static bool copyFile(string from, string to)
        {
            if (!File.Exists(from))
            {
                Debug.LogError(from + " can't find!");
                return false;
            }

            FileInfo tof = new FileInfo(to);

            if (tof.Exists)
            {
                tof.Delete();
            }

            if (!tof.Directory.Exists)
            {
                tof.Directory.Create();
            }

            try
            {
                File.Move(from, to);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="loc"></param>
        public void DeleteFile(RawFile file, RawFile.LocationFlags loc)
        {
            // Local deletion raises the local view refresh flag. It then deletes the file, deletes
            // its cached copy, and clears the Local location on the record.
            if (loc == RawFile.LocationFlags.Local)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsLocalUpdateFileView = true;

                FileInfo fileInfoOrg = new FileInfo(file.getLocation());
                if (fileInfoOrg.Exists)
                {
                    fileInfoOrg.Delete();
                }
                else
                {
                    ATrace.LogError(fileInfoOrg.FullName + " file not exist!");
                }

                // The cache path is built from the file name alone, so files with the same name in
                // different folders share one cache entry.
                string cachePath = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetCachePath(Path.GetFileName(file.getLocation()));
                FileInfo fileInfoCache = null;

                if (File.Exists(cachePath))
                {
                    fileInfoCache = new FileInfo(cachePath);
                    if (fileInfoCache.Exists)
                    {
                        fileInfoCache.Delete();
                    }
                    else
                    {
                        ATrace.Log(fileInfoCache.FullName + "file in cache not exist!");
                    }
                }
                else
                {
                    Debug.LogWarningFormat("Not found file in the cache:{0}", cachePath);
                }

                // Updates the RawFile's location flags. This flag state decides whether the
                // thumbnail check below deletes the thumbnail.
                GetLocalDeviceService().RemoveFileLocation(RawFile.LocationFlags.Local, file);
            }
            else if (loc == RawFile.LocationFlags.Remote)
            {
                // Remote deletion is asynchronous. It raises the remote view flag and sends the
                // command, and the response arrives in OnRemoteFileDeleteCallback.
                MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView = true;
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_DELETE_FILE, file);
            }

            // After the steps above, the thumbnail is kept only while the file still reports both
            // a remote and a local location; otherwise it is deleted.
            if (file.ExistInLocation(RawFile.LocationFlags.Remote) && file.ExistInLocation(RawFile.LocationFlags.Local))
            {

            }
            else
            {
                FileInfo fileInfoThumb = new FileInfo(file.getThumbLocal());
                if (fileInfoThumb.Exists)
                {
                    fileInfoThumb.Delete();
                }
                else
                {
                    ATrace.LogError(fileInfoThumb.FullName + " file not exist!");
                }
            }
        }

        /// <summary>
        /// A null file is ignored. Otherwise the download is requested from the remote service
        /// through Req_Command.
        /// </summary>
        public void DownloadSpecifiedFile(RawFile file)
        {
            if (file != null)
            {
                Req_Command(ENUM_COMMAND_DEF.REQ_REQUEST_FILE, file);
            }
        }
    }
}
