/*
 * An option row for the HorizontalText control type. It shows the option's localized name in both
 * its title and its mark, and links its USBToggle back to itself. OnToggle is empty, so this class
 * applies nothing itself when the row is selected. After setup, Start runs a device check for the
 * photo quality setting on one hard-coded device model. On that model, the option whose label
 * contains 3040x1520 is disabled during video, idle or RTSP capture, and a warning toast is shown.
 */
using CoreFramework;
using DG.Tweening;
using HardwareInterface;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Plugin.XInput;

public class WTQualityItem : UIView
{
    #region Public Variables

    public PIDeviceInfoItemBaseView mParentDeviceInfoItemBaseView;
    public SettingPageConfig.SettingItem mItem;
    public SettingPageConfig.OpionTable.OptionItem mOptionItem;
    public ENUM_COMMAND_DEF mCmd;
    public int mValue;
    public LocalizedText mTitle;
    public LocalizedText mMark;
    public USBToggle mToggle;
    #endregion

    #region Override Methods

    protected override void Start()
    {

        base.Start();

        if (mOptionItem != null)
        {
            mTitle.SetLocalizationName(mOptionItem._Name);
            mMark.SetLocalizationName(mOptionItem._Name);
        }

        mToggle._ParentItem = this;
        
        // This runs in each row's Start, so each row checks only its own label, and a toast
        // appears once for each row that gets disabled.
        RemoteDeviceException("Xiaomi Redmi 4X");

        
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }
    protected override void OnDisable()
    {
        base.OnDisable();

    }
    #endregion
    #region Private Methods

    public void OnToggle(bool b)
    {
    }

    #endregion
    #region Private Methods

    //!Remote devicemodel
    void RemoteDeviceException(string deviceModel)
    {
        string currentDeviceModel = SystemInfo.deviceModel;

        if (mItem._EnumCmdReq == ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY)
        {

            // SystemInfo.deviceModel must equal the argument exactly, because Equals compares
            // case-sensitively.
            if (currentDeviceModel.Equals(deviceModel))
            {
                // Only these three capture states trigger the check; any other state leaves the
                // row untouched.
                if(USBCaptureView._CurrentCaptureState == USBCaptureView.ENUM_CAPTURE_STATE.ECS_VIDEO || USBCaptureView._CurrentCaptureState ==USBCaptureView.ENUM_CAPTURE_STATE.ECS_IDEL || USBCaptureView._CurrentCaptureState ==USBCaptureView.ENUM_CAPTURE_STATE.ECS_RTSP)
                {
                    // GetComponentInChildren searches this object and its children and takes the
                    // first USBToggle it finds, instead of reading mToggle.
                    USBToggle mUSBToggle = base.gameObject.GetComponentInChildren<USBToggle>();

                    if(mUSBToggle != null)
                    {
                        LocalizedText mlocalizedText = mUSBToggle.targetGraphic.GetComponent<LocalizedText>();
                        if(mlocalizedText != null)
                        {
                            // The match is a substring test on the displayed label, so a label
                            // without this text is never disabled.
                            if(mlocalizedText.text.Contains("3040x1520"))
                            {
                                mUSBToggle._Mark.SetActive(false);
                                mlocalizedText.color = Color.gray;
                                mUSBToggle.interactable = false;
                                // Clearing both interactable and enabled stops the row from being
                                // toggled, and its mark is hidden above.
                                mUSBToggle.enabled = false;
                                CoreFramework.UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_switch_resolution_exception"));
                                
                            }
                        }
                        else
                        {
                            Debug.LogWarning("Not Found LocalizedText");
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Not Found USBToggle Component");
                    }
                }

            }
        }

    }

    #endregion



}
