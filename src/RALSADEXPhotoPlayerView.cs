/*
 * Adds a button that asks for a directory through a native dialog and then converts the currently
 * shown photo into a VR file in that directory. The listener is attached on enable and removed on
 * disable.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using HardwareInterface;
using CoreFramework;
using SimpleJSON;
using System.Runtime.InteropServices;

public class RALSADEXPhotoPlayerView : PIPhotoPlayerView {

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

    public void getCurrentFiles(string _path)
    {
        int CurrentIndex = _PhotoPlayerController._CurrentIndex;
        StartCoroutine(HardwareInterface.RalsadexMsg.Instance.ConvertToVRFile(_PhotoPlayerController._Files[CurrentIndex], _path));
    }

    public void ZMOpenSelectDirectoryDialog()
    {
        string dir = null;
        // The dialog title goes out as UTF-16 bytes, and the returned native string is read back
        // as UTF-16.
        dir = Marshal.PtrToStringUni(PiMessage.OpenSelectDirectoryDialog(System.Text.Encoding.Unicode.GetBytes("选择媒体库位置")));

        if (StringExtension.IsNullOrEmpty(dir))
        {
            Debug.LogError("dir null");
            return;
        }

        getCurrentFiles(dir);
    }
}
