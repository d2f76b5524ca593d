/*
 * Main navigation screen that switches between the capture, file system, device info and
 * connection views in response to messages, toggles and connection state. Start registers the
 * switch bar show/hide listener, which lasts until OnDestroy, and a frame later announces that the
 * UI has loaded. The other message listeners exist only while the object is enabled. Online status
 * decides between the capture center and the connection view in several handlers, and screen
 * orientation changes swap the canvas reference resolution.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CoreFramework;
using UnityEngine.UI;
using HardwareInterface;

public class PIMainNavView : UIViewSwitchCollection {
    public GameObject _SwitchBar;
    [HideInInspector]
    public Canvas _Canvas;

    override protected void Start() {
        _Canvas = gameObject.GetComponentInParent<Canvas>();
        
        // Registered in Start rather than OnEnable, so the switch bar can still be shown or hidden
        // while this object is disabled.
        Message.AddListener<V2V_ShowHideSwitchBar>(OnShowHideSwitchBar);

        base.Start();

        StartCoroutine(UILoadComplete());
    }

    IEnumerator UILoadComplete() {
        // Waits one frame so the base Start and this frame's other Start calls finish before load
        // completion is announced.
        yield return 0;
        Simple_Msg.Send<N_Broadcast_UISceneLoadComplete>();
        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().OnUILoadComplete();
    }
    
    override protected void OnDestroy() {
        Message.RemoveListener<V2V_ShowHideSwitchBar>(OnShowHideSwitchBar);

        base.OnDestroy();
    }

    override protected void OnEnable() {
        base.OnEnable();
    
        Message.AddListener<V2V_Show_CaptureCenter>(OnShowCaptureCenterView);
        Message.AddListener<V2V_Show_FileSystem>(OnShowFileSystemView);
        Message.AddListener<V2V_Show_DeviceInfo>(OnShowDeviceInfoView);
        Message.AddListener<V2V_Show_ConnectView>(OnShowConnectView);

        Message.AddListener<N_Broadcast_SetOnline>(OnSetOnline);
        Message.AddListener<N_Broadcast_ChangeScreenOrientation>(OnChangeScreenOrientation);
        Message.AddListener<N_Broadcast_ChangeDeviceOrientation>(OnChangeDeviceOrientation);
        Message.AddListener<C2C_SetSwitchBar_Index>(OnSetSwitchBarIndex);

        // Replaces the capture toggle's override listener each time this view is enabled, routing
        // it to OnToggleCapture; it is left in place on disable.
        if (MonoSingleton<PISwitchBar>.Instance._CaptureToggle) {
            MonoSingleton<PISwitchBar>.Instance._CaptureToggle._ToggleOverrideListener = OnToggleCapture;
        }
    }

    override protected void OnDisable() {
        base.OnDisable();

        Message.RemoveListener<V2V_Show_CaptureCenter>(OnShowCaptureCenterView);
        Message.RemoveListener<V2V_Show_FileSystem>(OnShowFileSystemView);
        Message.RemoveListener<V2V_Show_DeviceInfo>(OnShowDeviceInfoView);
        Message.RemoveListener<V2V_Show_ConnectView>(OnShowConnectView);

        Message.RemoveListener<N_Broadcast_SetOnline>(OnSetOnline);
        Message.RemoveListener<N_Broadcast_ChangeScreenOrientation>(OnChangeScreenOrientation);
        Message.RemoveListener<N_Broadcast_ChangeDeviceOrientation>(OnChangeDeviceOrientation);
        Message.RemoveListener<C2C_SetSwitchBar_Index>(OnSetSwitchBarIndex);
    }

    /// <summary>
    /// Turning the capture toggle on opens the capture center when the hardware is online and the
    /// connection view otherwise. Turning it off does nothing, and the result is false in every
    /// case.
    /// </summary>
    bool OnToggleCapture(bool b) {
        if (b) {
            if (MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline()) {
                ShowOneView<PICaptureCenterView>();
            } else {
                ShowOneView<PIConnectionView>();
            }
        }

        return false;
    }

    private void OnShowHideSwitchBar(V2V_ShowHideSwitchBar msg) {
        if (msg == null) {
            return;
        }

        if (_SwitchBar != null) {
            _SwitchBar.SetActive(msg._b);
        }
    }

    void OnChangeDeviceOrientation(N_Broadcast_ChangeDeviceOrientation msg)
    {
        switch (msg._Orientation)
        {
            case DeviceOrientation.FaceDown:
                break;
            case DeviceOrientation.FaceUp:
                break;
            case DeviceOrientation.LandscapeLeft:
                break;
            case DeviceOrientation.LandscapeRight:
                break;
            case DeviceOrientation.PortraitUpsideDown:
                break;
            case DeviceOrientation.Portrait:
                break;
        }
    }

    void OnChangeScreenOrientation(N_Broadcast_ChangeScreenOrientation msg) {
        // Both landscape cases put the larger reference dimension first: 1080 x 1920 becomes 1920
        // x 1080, and an already landscape size is kept. The portrait cases do the reverse, and
        // other orientations leave it untouched.
        if (msg._Orientation == ScreenOrientation.LandscapeLeft || msg._Orientation == ScreenOrientation.LandscapeRight)
        {
            float x = gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.x;
            float y = gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.y;

            float big = Mathf.Max(x, y);
            float small = Mathf.Min(x, y);

            Vector2 v = new Vector2(big, small);
            gameObject.GetComponentInParent<CanvasScaler>().referenceResolution = v;
        }
        else if (msg._Orientation == ScreenOrientation.PortraitUpsideDown || msg._Orientation == ScreenOrientation.Portrait)
        {
            float x = gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.x;
            float y = gameObject.GetComponentInParent<CanvasScaler>().referenceResolution.y;

            float big = Mathf.Max(x, y);
            float small = Mathf.Min(x, y);

            Vector2 v = new Vector2(small, big);
            gameObject.GetComponentInParent<CanvasScaler>().referenceResolution = v;
        }
    }

    public void OnShowCaptureCenterView(V2V_Show_CaptureCenter msg)
    {
        if (MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
        {
            ShowOneView<PICaptureCenterView>();
        }
        else
        {
            ShowOneView<PIConnectionView>();
        }
    }

    public void OnShowFileSystemView(V2V_Show_FileSystem msg)
    {
        ShowOneView<PIFileSystemView>();
    }

    public void OnShowDeviceInfoView(V2V_Show_DeviceInfo msg)
    {
        ShowOneView<PIDeviceInfoView>();
    }

    /// <summary>
    /// A message with _b false is ignored and does not leave the connection view.
    /// </summary>
    public void OnShowConnectView(V2V_Show_ConnectView msg)
    {
        if (msg._b)
        {
            ShowOneView<PIConnectionView>();
        }
    }
    
    /// <summary>
    /// Reacts to every online state change, not only while the capture view is showing.
    /// </summary>
    public void OnSetOnline(N_Broadcast_SetOnline msg) {
        if (msg._b) {
            ShowOneView<PICaptureCenterView>();
        } else {
            ShowOneView<PIConnectionView>();
        }
    }

    void OnSetSwitchBarIndex(C2C_SetSwitchBar_Index msg)
    {
        // _Index is used against _Toggles without a range check, so an out-of-range index throws.
        _Toggles[msg._Index].isOn = true;
    }
}
