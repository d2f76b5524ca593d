/*
 * Singleton holding the capture, file system and setting switch-bar toggles.
 */
using UnityEngine;
using CoreFramework;

public class PISwitchBar : MonoSingleton<PISwitchBar>
{
    public UIViewSwitchToggle _CaptureToggle;
    public UIViewSwitchToggle _FileSystemToggle;
    public UIViewSwitchToggle _SettingToggle;
}
