/*
 * Shows a screen-lock tip when the connection view starts, unless the player has opted out. The
 * opt-out is stored in PlayerPrefs under NeverShowScreenLockTip. A value of 1 suppresses the tip
 * and any other value shows it. The dialog's toggle callback rewrites the key each time the toggle
 * changes.
 */
using UnityEngine;

public class RZConnectionView : PIConnectionView
{
    private static PIConfirmMessageView.OK sOK;
    private static PIConfirmMessageView.TG sTG;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // A missing key reads as 0, so the tip is shown on first launch.
        int neverShow = PlayerPrefs.GetInt("NeverShowScreenLockTip", 0);
        if (neverShow == 1) // no need to show
        {
            return;
        }
        // The confirm callback is empty; only the "never show again" toggle changes state.
        MonoSingleton<PIConfirmMessageViewManager>.Instance
                .ShowWithToggle(Singleton<LocalizationConfig>.Instance.GetStringByName("main_screen_lock"), 
                                delegate { }, 
                                Singleton<LocalizationConfig>.Instance.GetStringByName("main_nevershow_again"),
                                delegate(bool b)
                                {
                                    // Each branch calls Save right away, so the new choice is
                                    // written to disk as soon as the toggle changes.
                                    if (b)
                                    {
                                        PlayerPrefs.SetInt("NeverShowScreenLockTip", 1);
                                        PlayerPrefs.Save();
                                    }
                                    else
                                    {
                                        PlayerPrefs.SetInt("NeverShowScreenLockTip", 0);
                                        PlayerPrefs.Save();
                                    }
                                });
    }
}
