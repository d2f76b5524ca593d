/*
 * Drives the capture screen overlay: a speed readout, a tint toggle, a record-audio toggle and a
 * map button. Enabling the view subscribes the controls, the settings and config responses and the
 * speed event, then reads the mute state once; disabling removes them again. The audio toggle
 * sends a mute request and locks itself until any single-setting response clears the lock, so
 * flips made while a request is pending are undone.
 */
using System.Collections.Generic;
using HardwareInterface;
using HardwareInterface.Jalvator;
using UnityEngine;
using UnityEngine.UI;

public class JalvatorCaptureCenterView : PICaptureCenterView
{
    GameObject _tintMask;
    /// <summary>
    /// Created on first read under the parent of the object tagged "UICamera" and reused after
    /// that; Unity's null check makes it be created again if the mask was destroyed.
    /// </summary>
    GameObject tintMask
    {
        get
        {
            if (!_tintMask)
            {
                var tf = GameObject.FindGameObjectWithTag("UICamera").transform.parent;
                _tintMask = Instantiate(Resources.Load("TintMask"), tf) as GameObject;
            }
            return _tintMask;
        }
    }

    public Text speedText;
    public Toggle toggle_tint;
    public Toggle toggle_recordAudio;
    public Button mapBtn;

    public RectTransform carSpeedRT;
    public GameObject FullContentBg;

    public List<Transform> mapScaleObjs;

    protected override void OnEnable()
    {
        base.OnEnable();

        //修改ViewModeView与三个按钮的位置关系
		CoreFramework.UIViewSingleton<ViewModeView>.Instance.SetPos(
            this.transform, new Vector2(0, -3));

        toggle_tint.onValueChanged.AddListener(OnToggleTint);
        toggle_recordAudio.onValueChanged.AddListener(OnToggleAudioRecord);
        mapBtn.onClick.AddListener(onMapPress);
        CoreFramework.Message.AddListener<RSP_SET_SINGLE_SETTING_CMD>(OnRecordAudioChange);

        CoreFramework.Message.AddListener<HardwareInterface.Jalvator.RSP_GET_CONFIG_CMD>(OnGetConfig);

        UnityAndroidProxy.OnSpeedChanged += RefreshSpeed;
        settingLock = false;
        // Reads the current mute state right away instead of waiting for a config response; the
        // toggle listener is already attached, so if this changes isOn, onValueChanged fires and
        // runs OnToggleAudioRecord.
        OnGetConfig(null);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Debug.Log("aonicapturecetnerview ondisable");

        toggle_tint.onValueChanged.RemoveListener(OnToggleTint);
        toggle_recordAudio.onValueChanged.RemoveListener(OnToggleAudioRecord);

        // RemoveAllListeners drops every listener added at runtime, which covers the single
        // AddListener made in OnEnable.
        mapBtn.onClick.RemoveAllListeners();

        CoreFramework.Message.RemoveListener<RSP_SET_SINGLE_SETTING_CMD>(OnRecordAudioChange);
        CoreFramework.Message.RemoveListener<HardwareInterface.Jalvator.RSP_GET_CONFIG_CMD>(OnGetConfig);

        UnityAndroidProxy.OnSpeedChanged -= RefreshSpeed;

    }
    void OnGetConfig(HardwareInterface.RSP_GET_CONFIG_CMD msg)
    {
        RawDevice device = HardwareInterfaceManager.Instance.GetConnectDevice();
        if (device != null)
        {
            bool mutState =
                device.GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_SET_MUTE, 0) == "on";
            // The toggle shows recording while the device stores mute, so the value is inverted:
            // only the exact string "on" gives an unchecked toggle, and any other string gives a
            // checked one.
            toggle_recordAudio.isOn = !mutState;
        }

    }

    public override void ShowHideOperationContent(bool b)
    {
        base.ShowHideOperationContent(b);
        // The full-content background is shown exactly when the operation content is hidden.
        FullContentBg.gameObject.SetActive(!b);
    }

    public void onMapPress()
    {
        Debug.LogFormat("ShowMapView: Unity ---> Android");
    }




    void RefreshSpeed(float speed)
    {
        Debug.LogFormat("UI refreshSpeed:{0}", speed);
        // The unit conversion and the text update run in the queued callback on the main thread,
        // where Unity UI may be changed; speed is captured by the closure and converted there.
        Loom.QueueOnMainThread(() =>
        {
            // Unit 0 and any value without a case leave the speed as is; unit 1 turns 100 into
            // 62.13, and unit 2 turns 50 into about 13.89.
            switch (HardwareInterfaceManager.Instance.GetLocalDeviceService().GetVelocityUnit())
            {
                case 0:
                    break;
                case 1:
                    speed = speed * 0.6213f;
                    break;
                case 2:
                    speed = speed * 0.2778f;
                    break;
            }

            // The label comes from this app setting key, not from the unit number switched on
            // above, so the two must agree in configuration.
            string vu = AppInfoConfig.Instance.GetValueByKey("APPSETTING_VELOCITY_UNIT");
            speedText.text = string.Format("{0} {1}", speed,vu);
        });
    }

    void OnToggleTint(bool isOn)
    {
        // A checked tint toggle hides the mask, and unchecking it shows the mask.
        tintMask.SetActive(!isOn);
    }

    /// <summary>
    /// Blocks further mute requests until a settings response arrives, or the view is enabled
    /// again; a blocked flip is put back, so the toggle keeps showing what was sent.
    /// </summary>
    bool settingLock = false;
    void OnToggleAudioRecord(bool isOn)
    {
        if (!settingLock)
        {
            settingLock = true;
            // A checked toggle means audio is recorded, so it sends "off" for mute; an unchecked
            // toggle sends "on".
            HardwareInterfaceManager.Instance.Req_Command(
                ENUM_COMMAND_DEF.REQ_SET_MUTE,
                isOn ? "off" : "on");
        }
        else
        {
            // Puts the toggle back without raising onValueChanged, so this handler is not entered
            // again.
            toggle_recordAudio.SetIsOnWithoutNotify(!isOn);
        }
    }
    void OnRecordAudioChange(RSP_SET_SINGLE_SETTING_CMD msg)
    {
        // Any single-setting response releases the lock, not only one for mute.
        settingLock = false;

        Debug.LogFormat("当前音频状态:{0}",
            HardwareInterfaceManager.Instance.GetConnectDevice()
                      .GetValueByCmd<string>(ENUM_COMMAND_DEF.REQ_SET_MUTE, 0));
    }
}
