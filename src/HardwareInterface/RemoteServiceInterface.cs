/*
 * Default device service that hardware-specific services override. Its command lookups return
 * NONE, null or false, while the stream, thumbnail and search actions go back through the
 * HardwareInterfaceManager singleton as command requests. The manufacturer string picks the folder
 * under Xml/Hardware/Series from which InitConfig loads the settings, localization, app-info and
 * camera-filter configuration. _bFirstInit limits the device search to a single request until it
 * is armed again.
 */
using UnityEngine;
namespace HardwareInterface
{
	public class RemoteServiceInterface : ServiceBase
	{
        /// <summary>
        /// Overriding this changes every path built in InitConfig; the base value gives
        /// "Xml/Hardware/Series/Base/settingmain" and its siblings.
        /// </summary>
        [HideInInspector]
        public virtual string _DeviceManifacture
        {
            get
            {
                return "Base";
            }
        }

        public virtual bool _NeedServerVersionAutoUpdate
        {
            get
            {
                return false;
            }
        }

        public virtual PanoBoardRenderMaterialManager.ESHOWMODE _FactoryShowMode
        {
            get
            {
                return PanoBoardRenderMaterialManager.ESHOWMODE.RAW;
            }
        }
     
        public MeshItemBase.ShaderType[] _OverrideMaterialTypes;
        public Material[] _OverrideMaterials;
        public SettingPageConfig _MainSettingPageConfig;       
        protected bool _bFirstInit = true;
        /// <summary>
        /// The base only traces the command, so nothing reaches a device unless a subclass
        /// overrides this.
        /// </summary>
        public virtual void Send(ENUM_COMMAND_DEF cmd, params object[] inputparams)
        {
            ATrace.Log("RemoteServiceInterface Send Cmd: " + cmd);
        }

        /// <summary>
        /// Returns null in the base, which is why ResetThumbnailProcess checks the result before
        /// using it.
        /// </summary>
        public virtual T GetCmd<T>() where T : HardwareCommandBase
        {
            return null;
        }

        public virtual ENUM_COMMAND_DEF GetCmdByDefCmdString(string s)
        {
            return ENUM_COMMAND_DEF.NONE;
        }

        public virtual ENUM_COMMAND_DEF GetCmdByRawCmdString(string s)
        {
            return ENUM_COMMAND_DEF.NONE;
        }

        public virtual void StartVideoStream()
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_START_VIDEO_STREAM);
        }

        public virtual void StopVideoStream()
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_STOP_VIDEO_STREAM);
        }

        public virtual string GetPhotoParam(string filePathName)
        {
            Debug.LogWarning("NotImplementedException");
            return null;
        }

        public virtual string GetVideoParam(string filePathName)
        {
            Debug.LogWarning("NotImplementedException");
            return null;
        }

        public virtual bool ContainsCmd(ENUM_COMMAND_DEF cmd)
        {
            return false;
        }

        protected virtual void InitConfig()
        {
            // Each call builds a new settings config and calls Init on three shared singletons,
            // all with paths under the same manufacturer folder.
            _MainSettingPageConfig = new SettingPageConfig("Xml/Hardware/Series/" + _DeviceManifacture + "/settingmain", "settingmain", "setting");
            Singleton<LocalizationConfig>.Instance.Init("Xml/Hardware/Series/" + _DeviceManifacture + "/localization");
            Singleton<AppInfoConfig>.Instance.Init("Xml/Hardware/Series/" + _DeviceManifacture + "/appinfo");
            Singleton<CameraFilterConfig>.Instance.Init("Xml/Hardware/Series/" + _DeviceManifacture + "/camerafilter");
        }

        protected virtual void InitDecoder()
        {
            MonoSingleton<DecoderManager>.Instance.Init();
        }

        public virtual void ResetThumbnailProcess()
        {
            // Looks the command up through the manager's current remote service, not through this
            // instance, so that service's GetCmd decides whether anything is reset.
            var cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_GET_THUMBNAIL_CMD>();
            if(cmd!=null)
            {
                cmd.Reset();
            }
        }

        public virtual void SetSeriviceWorkingStatus(bool isOffline)
        {
        }

        public virtual void SetCheckingSeriviceWorkingStatus(bool isChecking)
        {
        }

        public virtual void SetDefaultPortraitOrientation()
        {
            // Sets AutoRotation, so the screen follows the device's rotation rather than being
            // held in one orientation.
            Screen.orientation = ScreenOrientation.AutoRotation;
        }

        public virtual void SetFileCreateTime(RawFile file)
        {
            // The base stamps the file with 1 for each of the six time arguments.
            file.setCreateTime(1, 1, 1, 1, 1, 1);
        }

        public virtual void SetLocalThumbFullPathNameByFileName(RawFile file)
        {
            // Appends ".jpg" to the result of getFileNameNoEx on the file name, then stores the
            // local service's path for that name as the file's local thumbnail.
            string path=MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetThumbPath(
                HardwareInterfaceManager.getFileNameNoEx(file.getName())+".jpg");
            file.setThumbLocal(path);
        }

        public virtual object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return null;
        }

        public virtual void SwitchToSceneEntity()
        {
            // Loads the scene by name, so "AppMain_PI" must be included in the Unity build
            // settings.
            UnityEngine.SceneManagement.SceneManager.LoadScene("AppMain_PI");
        }

        public virtual void OnServiceInitComplete()
        {
        }

        public virtual void OnUILoadComplete()
        {
        }

        /// <summary>
        /// _bFirstInit starts true. The first call requests REQ_SEARCH_DEVICE and clears the flag,
        /// and later calls do nothing. Passing isneedpop as true sets the flag again, so the search
        /// is requested once more.
        /// </summary>
        public virtual void DoFirstSearchDevice(bool isneedpop = false)
        {
            if (isneedpop)
            {
                _bFirstInit = true;
            }

            if (_bFirstInit)
            {
                _bFirstInit = false;
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SEARCH_DEVICE);
            }
        }
    }
}
