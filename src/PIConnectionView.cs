/*
 * Shows the not-connected screen. While enabled, it animates a status line with one to three
 * trailing dots. It asks for a new device search, with a popup, when the connect button is pressed
 * or the app regains focus. The button listener added in OnEnable is removed in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using HardwareInterface;

public class PIConnectionView : UIView
{
    public Animator _LogoAni;
    public Button _ConnectBtn;
    public Text _MessageText;
    protected override void OnEnable()
    {
        HardwareInterfaceManager.Instance.GetRemoteDeviceService().SetDefaultPortraitOrientation();
        base.OnEnable();
        _ConnectBtn.onClick.AddListener(OnConnectDeviceBtn);
        StartCoroutine(SetDot());
    }
    protected override void OnDisable()
    {
        _ConnectBtn.onClick.RemoveAllListeners();
        base.OnDisable();
    }
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// Each cycle shows the localized base text with one, then two, then three dots, one second
    /// apart, and then starts a fresh copy of itself, so the text keeps looping until Unity stops
    /// the object's coroutines.
    /// </summary>
    IEnumerator SetDot()
    {
        string basestring = Singleton<LocalizationConfig>.Instance.GetStringByName("connect_not_connected");
        _MessageText.text = basestring+".";
        yield return new WaitForSeconds(1f);
        _MessageText.text = basestring + "..";
        yield return new WaitForSeconds(1f);
        _MessageText.text = basestring + "...";
        yield return new WaitForSeconds(1f);
        StartCoroutine(SetDot());
    }

    private void OnConnectDeviceBtn()
    {
        HardwareInterfaceManager.Instance.GetRemoteDeviceService().DoFirstSearchDevice(isneedpop: true);
    }
    void OnApplicationFocus(bool focus)
    {
        //用户通过实体home按键进出应用时，设备可能已经更换了，所以要重新连接
        if (focus)
        {
            HardwareInterfaceManager.Instance.GetRemoteDeviceService().DoFirstSearchDevice(isneedpop: true);
        }
    }
}
