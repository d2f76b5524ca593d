/*
 * Sets the media library folder, chosen either through a native directory dialog or typed as a
 * path. A new folder is passed to the local device service, which then clears its file list and
 * rescans.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;   
using System.Runtime.InteropServices;
using HardwareInterface;

public class SelectFilesAdress : MonoBehaviour {
    public GameObject selectfilesadress;
    public InputField inputfield;
    /// <summary>
    /// Deactivating and then reactivating the object runs its components' OnDisable and OnEnable
    /// handlers once.
    /// </summary>
    void Awake()
    {
        selectfilesadress.SetActive(false);
        selectfilesadress.SetActive(true);
    }
    public void OpenSelectDirectoryDialog()
    {
        string selectpath = null;
        // The native dialog takes a UTF-16 encoded title and returns a pointer to a UTF-16 path. A
        // null or empty result is logged and leaves the path unchanged.
        selectpath = Marshal.PtrToStringUni(PiMessage.OpenSelectDirectoryDialog(System.Text.Encoding.Unicode.GetBytes("选择媒体库位置")));
        if (selectpath.IsNullOrEmpty())
        {
            Debug.LogError("dir null");
            return;
        }
        inputfield.text = selectpath;
        // The path is set before ClearAll and CheckLocalFiles so the rescan reads the new folder.
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().SetMediaPath(selectpath);
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().ClearAll();
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();
    }
    /// <summary>
    /// Paths that don't exist are ignored without a message. Unlike the dialog route, this does not
    /// write to the input field.
    /// </summary>
    public void InputDirectoryDialog(string path) {
        if(Directory.Exists(path))
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().SetMediaPath(path);
            MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().ClearAll();
            MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();
        }
    }
    void ResfreshFiles()
    {
    }
}
