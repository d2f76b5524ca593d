/*
 * Routes play requests to the photo or video player. A C2C_Play_File message carries a file list,
 * a start index and a location. PlayFile keeps only files of the start file's type and hands them
 * to the matching child controller, which becomes _ActivePlayerController. Delete, download, share
 * and back requests go to that active controller. While enabled it listens for full-screen,
 * offline and heartbeat messages, turns off the remote service status checking and opens the VR
 * view; disabling reverses this and de-initialises the active player.
 */
using System.Collections.Generic;
using UnityEngine;

public class PIPlayerController : CoreFramework.Controller {
    protected PIPhotoPlayerController _PhotoPlayerController;
    protected PIVideoPlayerController _VideoPlayerController;

    public MediaPlayerControllerBase _ActivePlayerController;

    protected HardwareInterface.RawFile.LocationFlags _LastestLocationFlag;

    protected override void Awake() {
        base.Awake();
        // The true argument includes inactive children, so both players are found even while they
        // are hidden.
        _PhotoPlayerController = gameObject.GetComponentInChildren<PIPhotoPlayerController>(true);
        _VideoPlayerController = gameObject.GetComponentInChildren<PIVideoPlayerController>(true);
        // Subscribed for the object's whole lifetime rather than only while enabled, so play
        // requests arrive even when this object is disabled.
        CoreFramework.Message.AddListener<C2C_Play_File>(OnPlayFile);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        CoreFramework.Message.RemoveListener<C2C_Play_File>(OnPlayFile);
    }

    protected override void OnEnable() {
        base.OnEnable();
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetCheckingSeriviceWorkingStatus(false);
        CoreFramework.Message.Send(new C2C_OpenCloseVRView() { _IsShow = true });
        CoreFramework.Message.AddListener<C2C_Playing_File_Full_Screen>(OnChangeFullScreen);
        CoreFramework.Message.AddListener<N2C_OfflineError>(OnOfflineError);
        CoreFramework.Message.AddListener<N2C_KeepOnline>(OnKeepOnline); 
    }

    protected override void OnDisable() {
        base.OnDisable();
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetCheckingSeriviceWorkingStatus(true);
        if (_ActivePlayerController)
        {
            _ActivePlayerController.DeInit();
        }
        CoreFramework.Message.Send(new C2C_OpenCloseVRView() { _IsShow = false });
        CoreFramework.Message.RemoveListener<C2C_Playing_File_Full_Screen>(OnChangeFullScreen);
        CoreFramework.Message.RemoveListener<N2C_OfflineError>(OnOfflineError);
        CoreFramework.Message.RemoveListener<N2C_KeepOnline>(OnKeepOnline);
    }

    void OnChangeFullScreen(C2C_Playing_File_Full_Screen msg)
    {
        ViewInstance<PIPlayerView>().SetControlUI(msg._IsFullScreen);
    }

    void OnOfflineError(N2C_OfflineError msg)
    {
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
        // Only a remote session goes back to the file system on going offline; a local session
        // just closes the waiting dialog.
        if (_LastestLocationFlag == HardwareInterface.RawFile.LocationFlags.Local)
        {
        }
        else if (_LastestLocationFlag == HardwareInterface.RawFile.LocationFlags.Remote)
        {
            CoreFramework.Simple_Msg.Send<V2V_Show_FileSystem>();
        }
    }

    // 心跳确认成功
    void OnKeepOnline(N2C_KeepOnline msg)
    {
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK);
    }

    void OnPlayFile(C2C_Play_File msg)
    {
        // Recorded so OnOfflineError knows whether the session is local or remote.
        PlayFile(msg._Files, msg._StartIndex, msg._Loc);
        _LastestLocationFlag = msg._Loc;
    }

    /// <summary>
    /// startindex must be valid for files. For example, [photo A, video B, photo C] with start 2
    /// gives [A, C] and outstartindex 1. If the start file matches more than once, the last match
    /// wins.
    /// </summary>
    protected List<HardwareInterface.RawFile> GetSameTypeFile(List<HardwareInterface.RawFile> files, int startindex,out int outstartindex)
    {
        outstartindex = 0;
        List<HardwareInterface.RawFile> sameTypeFiles = new List<HardwareInterface.RawFile>();
        HardwareInterface.RawFile mInitFile = files[startindex];
        foreach (HardwareInterface.RawFile item in files)
        {
            if(item.getType() == mInitFile.getType())
            {
                sameTypeFiles.Add(item);
            }
        }
        for (int i = 0;i< sameTypeFiles.Count;i++)
        {
            if(sameTypeFiles[i] == mInitFile)
            {
                outstartindex = i;
            }
        }
        return sameTypeFiles;
    }

    protected virtual void PlayFile(List<HardwareInterface.RawFile> files, int startindex, HardwareInterface.RawFile.LocationFlags location)
    {
        // An empty list is ignored. A start file that is not a photo, video or dynamic type is
        // also ignored, and the previous active player stays in place.
        if (files.Count > 0)
        {
            HardwareInterface.RawFile mInitFile = files[startindex];
            int sameTypeFilesIndex = 0;
            List<HardwareInterface.RawFile> sameTypeFiles = GetSameTypeFile(files, startindex, out sameTypeFilesIndex);

            if (mInitFile.getType() == HardwareInterface.RawFile.FileType.TYPE_PHOTO)
            {                
                ViewInstance<PIPlayerView>().PhotoMode();
                _ActivePlayerController = _PhotoPlayerController;
                _PhotoPlayerController.InitAndPlay(sameTypeFiles, sameTypeFilesIndex, location);
            }
            else if (mInitFile.getType() == HardwareInterface.RawFile.FileType.TYPE_VIDEO || mInitFile.getType() == HardwareInterface.RawFile.FileType.TYPE_DYNAMIC)
            {
                ViewInstance<PIPlayerView>().VideoMode();
                _ActivePlayerController = _VideoPlayerController;
                _VideoPlayerController.InitAndPlay(sameTypeFiles, sameTypeFilesIndex, location);
            }
        }        
    }

    public void DeleteCurFile()
    {
        // The delete runs only from the confirmation's OK callback; cancel does nothing.
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete"), () =>
        {
            _ActivePlayerController.DeleteCurFile();
        }, () =>
        {

        }, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
    }

    public void DownloadCurFile()
    {        
        _ActivePlayerController.DownloadCurFile();
    }

    public void ShareCurFile()
    {
        _ActivePlayerController.ShareCurFile();
    }

    /// <summary>
    /// The view handles its own back step first, then the active player, so a player must already
    /// have been made active.
    /// </summary>
    public void BackToPreView()
    {
        ViewInstance<PIPlayerView>().OnBack();
        _ActivePlayerController.OnBack();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ViewInstance<PIPlayerView>().OnBack();
        }

        // These keyboard shortcuts work only in the editor: Space toggles video playback, the
        // arrows step through the list and Delete opens the delete confirmation.
        if(Application.isEditor && _ActivePlayerController)
        {
            if (Input.GetKeyDown(KeyCode.Space) && _ActivePlayerController is PIVideoPlayerController)
            {
                (_ActivePlayerController as PIVideoPlayerController).TogglePlay();
            }

            if(Input.GetKeyDown(KeyCode.LeftArrow))
            {
                _ActivePlayerController.PlayPre();
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                _ActivePlayerController.PlayNext();
            }

            if(Input.GetKeyDown(KeyCode.Delete))
            {
                DeleteCurFile();
            }
        }
    }
}
