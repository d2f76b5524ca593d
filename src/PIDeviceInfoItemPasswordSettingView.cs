/*
 * Setting row for changing the device Wi-Fi password. Its button goes first to
 * PISettingDeviceParser.DoAppCmd and, when that returns false, to the base ClickEvent.
 * ChangePassword validates the three input fields against the password cached for
 * REQ_GET_WIFI_PWD. If every check passes, it sends REQ_SET_WIFI_PWD with the old and new values.
 * The button follows the same online rule as the other rows.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using System.Collections;
using DG.Tweening;
using System;
using HardwareInterface;

public class PIDeviceInfoItemPasswordSettingView : PIDeviceInfoItemBaseView
{
    public InputField mOldPassword;
    public InputField mNewPassword;
    public InputField mConfirmPassword;
    public Text mOldPasswordText;
    public Text mNewPasswordText;
    public Text mConfirmPasswordText;
    public Button mButton;
    /// <summary>
    /// Holds the last password read from the cached REQ_GET_WIFI_PWD response. It persists across
    /// calls and is null until one has been read.
    /// </summary>
    string device_pwd;//设备密码

    protected override void Start()
    {
        base.Start();

        CheckOnline();
        // The title text is assigned after base.Start has already applied the item's localized
        // title.
        mTitle.text = PiMessage.getCurrentSSID();
        mNewPasswordText.text = Singleton<LocalizationConfig>.Instance.GetStringByName("setting_wifi_password_length_error");
        mConfirmPasswordText.text = Singleton<LocalizationConfig>.Instance.GetStringByName("setting_wifi_password_length_error");
    }

    void CheckOnline()
    {
        if (_SettingItem != null)
        {
            if (_SettingItem._EnumCmdReq != ENUM_COMMAND_DEF.NONE)
            {
                if (!MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
                {
                    mButton.enabled = false;
                }
                else
                {
                    mButton.enabled = true;
                }
            }
            else
            {
                mButton.enabled = true;
            }
        }

    }

    protected override void OnEnable()
    {
        CheckOnline();

        base.OnEnable();

        if (mButton)
        {
            mButton.onClick.AddListener(OnClick);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (mButton)
        {
            mButton.onClick.RemoveAllListeners();
        }
    }


    /// <summary>
    /// DoAppCmd gets the first chance to handle the click; a false return falls back to
    /// ClickEvent's command dispatch.
    /// </summary>
    public void OnClick()
    {
        if (!PISettingDeviceParser.DoAppCmd(_SettingItem, 0, this, string.Empty))
        {
            ClickEvent();
        }
    }
    /// <summary>
    /// wifi密码修改
    /// </summary>
    public void ChangePassword()
    {
        //获取旧密码，新密码，确认密码
        string due_pwd = mOldPassword.text.Trim();
        string new_pwd = mNewPassword.text.Trim();
        string confirm_pwd = mConfirmPassword.text.Trim();
        // Reads a cached value rather than making a fresh request. When it is null, device_pwd
        // keeps its previous value, and while that is still null no entered old password can
        // match.
        Hashtable ht = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_WIFI_PWD, 0);
        if (ht != null)
        {
            device_pwd = Convert.ToString(ht["pwd"]);
        }

        //进行三个密码是否为空
        if (due_pwd.IsNullOrEmpty() || new_pwd.IsNullOrEmpty() || confirm_pwd.IsNullOrEmpty())
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_wifi_password_new_null"), () =>
            {

            }, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            return;
        }
        //进行的登录密码是否和wifi登录器一致
        else if (due_pwd != device_pwd)
        {
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_wifi_password_old_error"), () =>
            {

            }, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            return;
        }
        else
        {
            //新密码长度是否为8位
            if (new_pwd.Length != 8 || confirm_pwd.Length != 8)
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_wifi_password_length_error"), () =>
                {

                }, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
                return;
            }
            //两次密码输入是否一致
            else if (new_pwd != confirm_pwd)
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_wifi_password_new_warning"), () =>
                {

                }, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
                return;
            }
            else
            {
                // Every character must be a letter or a digit, and at least one of each must
                // appear. "abc12345" passes, "abcdefgh" fails for lack of a digit, and "abc-1234"
                // stops at '-'. Char.IsLetter and Char.IsNumber also accept non-ASCII letters and
                // numerals.
                bool letter = false;
                bool number = false; ;

                foreach (var c in new_pwd)
                {
                    if (Char.IsLetter(c))
                    {
                        letter = true;
                    }
                    if (Char.IsNumber(c))
                    {
                        number = true;
                    }
                    if (!(Char.IsLetter(c) || Char.IsNumber(c)))
                    {
                        MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_wifi_password_length_error"), () =>
                        {

                        }, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
                        return;
                    }
                }

                if (!letter || !number)
                {
                    MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_wifi_password_length_error"), () =>
                    {

                    }, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
                    return;
                }
            }
        }

        // An empty ECMV_NONE message is shown before the request is sent.
        MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(string.Empty, null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

        // The request carries the old password as well as the new one.
        MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_WIFI_PWD, due_pwd, new_pwd);


    }


}
