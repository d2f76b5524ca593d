/*
 * Routes two messages to the main navigation view while the controller is enabled. A play request
 * switches to the player view and then forwards its files, start index and location as a
 * C2C_Play_File message. A capture-center request shows that view. Listeners are added in OnEnable
 * and removed in OnDisable, so messages sent while the controller is disabled are not handled.
 */
using System.Collections;
using System.Collections.Generic;
using CoreFramework;
using UnityEngine;

public class PIMainNavController : Controller
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        
        Message.AddListener<C2C_Show_Player>(OnPlayFile);
        Message.AddListener<C2C_OpenCaptureCenterView>(OnOpenCaptureCenterView);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Message.RemoveListener<C2C_Show_Player>(OnPlayFile);
        Message.RemoveListener<C2C_OpenCaptureCenterView>(OnOpenCaptureCenterView);
    }

    private void OnPlayFile(C2C_Show_Player msg)
    {
        StartCoroutine(ShowPlayer(msg));
    }

    private void OnOpenCaptureCenterView(C2C_OpenCaptureCenterView msg)
    {
        ViewInstance<PIMainNavView>().ShowOneView<PICaptureCenterView>();
    }

    private void OnOpenConnectionView(C2C_OpenConnectionView msg)
    {
    }
    /// <summary>
    /// Runs as a coroutine so that the view switch and the resend fall on separate frames after the
    /// triggering message.
    /// </summary>
    private IEnumerator ShowPlayer(C2C_Show_Player msg)
    {
        yield return 0;
        ViewInstance<PIMainNavView>().ShowOneView<PIPlayerView>();
        // The play message goes out only after a further frame, so it follows the switch to
        // PIPlayerView rather than arriving in the same frame.
        yield return 0; 
        Message.Send(new C2C_Play_File()
        {
            _Files = msg._Files,
            _StartIndex = msg._StartIndex,
            _Loc = msg._Loc
        });
    }
    private void CenterCaptureView()
    {
        ViewInstance<PIMainNavView>().ShowOneView<PICaptureCenterView>();
    }
    private void OnLorvevex()
    {
        // Selects the hardware service by its name string through the hardware interface
        // singleton.
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.SwitchHardware(
            "LORVEVEXService");
    }

    private void OnYJ()
    {
        MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.SwitchHardware(
            "YJService");
    }
}
