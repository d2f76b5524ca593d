using System.Collections;
using System.Collections.Generic;
using CoreFramework;
using HardwareInterface;
using UnityEngine;

/// <summary>
/// The boot of the app: reads the brand this build is for, starts the hardware services and,
/// once the remote service reports ready, loads that brand's main scene. It also keeps the stack
/// of back-button handlers that the screens push and pop.
/// </summary>
public class AppMain : MonoSingleton<AppMain>
{
    public delegate void OnBackDelegate();

    public static bool EscBtbn = true;

    private readonly Stack<OnBackDelegate> _OnBackStack = new Stack<OnBackDelegate>();

    IEnumerator Start()
    {
        Message.AddListener<N2C_SERVICE_INIT_COMPLETE>(OnServiceInitComplete);
        yield return StartCoroutine(DeviceServiceSelector.GetDeviceService());
        MonoSingleton<HardwareInterfaceManager>.Instance.Init();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Message.RemoveListener<N2C_SERVICE_INIT_COMPLETE>(OnServiceInitComplete);
    }

    private void OnServiceInitComplete(N2C_SERVICE_INIT_COMPLETE msg)
    {
        StartCoroutine(MonoSingleton<HardwareInterfaceManager>.Instance.SwitchToSceneEntity());
    }

    void Update()
    {
        if (EscBtbn && Input.GetKeyDown(KeyCode.Escape) && _OnBackStack.Count > 0)
        {
            _OnBackStack.Peek()();
        }
    }

    public void PushOnBack(OnBackDelegate onBack)
    {
        _OnBackStack.Push(onBack);
    }

    public void PopOnBack()
    {
        if (_OnBackStack.Count > 0)
        {
            _OnBackStack.Pop();
        }
    }

    public void ClearOnBackStack()
    {
        _OnBackStack.Clear();
    }

    public string GetVersion()
    {
        return Application.version;
    }
}
