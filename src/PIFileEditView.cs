/*
 * Runs a bar that confirms a file operation through the shared PIFileSystemController: OK runs the
 * pending operation, Cancel drops it, and both then hide the bar, while Select asks the controller
 * to select all. Showing the bar hides the switch bar by message, and hiding it shows the switch
 * bar again.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;

public class PIFileEditView : UIView
{
    bool isChooseAll = false;

    public Button _CancelBtn;

    public Button _OkBtn;

    public Button _SelectBtn;

    protected override void Start()
    {
        base.Start();
        _OkBtn.onClick.AddListener(OnOK);
        _CancelBtn.onClick.AddListener(OnCancel);
        _SelectBtn.onClick.AddListener(OnSelect);
    }

    protected override void OnDestroy()
    {
        this._OkBtn.onClick.RemoveAllListeners();
        this._CancelBtn.onClick.RemoveAllListeners();
        this._SelectBtn.onClick.RemoveAllListeners();
        // Calls base.OnDestroy so the base class's teardown runs here.
        base.OnDestroy();
    }


    void OnOK()
    {
        ControllerInstance<PIFileSystemController>().DoOperation();
        // Hide is the override below, so closing after OK or Cancel also sends the message that
        // shows the switch bar again.
        Hide();
    }

    void OnCancel()
    {
        ControllerInstance<PIFileSystemController>().CancelOperation();
        Hide();
    }

    void OnSelect()
    {
        ControllerInstance<PIFileSystemController>().OnSelectAll();
    }


    public override void Show()
    {
        base.Show();
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
    }

    public override void Hide()
    {
        base.Hide();
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
    }
}
