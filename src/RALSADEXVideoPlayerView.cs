/*
 * Video counterpart of the photo view's directory button. After the user picks a directory,
 * playback is shut down, the current video is converted to a VR file there, and the same playlist
 * restarts at the same file and pauses.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using HardwareInterface;
using CoreFramework;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class RALSADEXVideoPlayerView : PIVideoPlayerView
{
    public Button ZMBtn;
    public InputField inputfield;

    protected override void OnEnable()
    {
        base.OnEnable();

        ZMBtn.onClick.AddListener(ZMOpenSelectDirectoryDialog);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        ZMBtn.onClick.RemoveAllListeners();
    }

    public IEnumerator getCurrentFiles(string _path)
    {
        // Playback is stopped and released before conversion, and the conversion coroutine is
        // awaited so InitAndPlay runs only after it ends.
        this.ControllerInstance<PIVideoPlayerController>().Stop();
        this.ControllerInstance<PIVideoPlayerController>().DeInit();
        int CurrentIndex = _VideoPlayerController._CurrentIndex;
        yield return StartCoroutine(HardwareInterface.RalsadexMsg.Instance.ConvertToVRFile(_VideoPlayerController._Files[CurrentIndex], _path));
        PIVideoPlayerController playercontroller = this.ControllerInstance<PIVideoPlayerController>();
        playercontroller.InitAndPlay(playercontroller._Files, playercontroller._CurrentIndex, playercontroller._LocationFlags);
        yield return new WaitForSeconds(0.5f);
        // Pausing after half a second leaves the restarted video shown but not playing.
        playercontroller.Pause();
    }

    public void ZMOpenSelectDirectoryDialog()
    {
        string dir = null;
        // Same directory dialog as the photo view; an empty or null result logs an error and
        // starts nothing.
        dir = Marshal.PtrToStringUni(PiMessage.OpenSelectDirectoryDialog(System.Text.Encoding.Unicode.GetBytes("选择媒体库位置")));

        if (StringExtension.IsNullOrEmpty(dir))
        {
            Debug.LogError("dir null");
            return;
        }

        StartCoroutine(getCurrentFiles(dir));
    }
}
