/*
 * Edit bar with cancel, select-all, share and delete buttons, used while the file list is in
 * selection mode. Each button forwards to RZFileSystemController. Delete, share and cancel then
 * hide the bar, but select-all leaves it open so the selection can still be adjusted. Showing the
 * bar sends V2V_ShowHideSwitchBar(false) and hiding it sends true, so the edit bar and the switch
 * bar alternate.
 */
using CoreFramework;
using UnityEngine;
using UnityEngine.UI;

public class RZFileEditView : UIViewSingleton<RZFileEditView>
{
    private bool isChooseAll;

    public Button _CancelBtn;
    public Button _SelectBtn;
    public Button _ShareBtn;
    public Button _DeleteBtn;


    protected override void Start()
    {
        base.Start();
        _CancelBtn.onClick.AddListener(OnCancel);
        _SelectBtn.onClick.AddListener(OnSelect);
        _DeleteBtn.onClick.AddListener(OnDelete);
        _ShareBtn.onClick.AddListener(OnShare);
    }

    protected override void OnDestroy()
    {
        // Removes the listeners added in Start before the base teardown runs.
        _CancelBtn.onClick.RemoveAllListeners();
        _SelectBtn.onClick.RemoveAllListeners();
        _DeleteBtn.onClick.RemoveAllListeners();
        _ShareBtn.onClick.RemoveAllListeners();
        base.OnDestroy();
    }

    // event
    private void OnDelete()
    {
        ControllerInstance<RZFileSystemController>().DoOperation(EFileOperationType.FOT_DEL);
        // The controller's delete dialog callbacks may call Show on this bar again after this
        // Hide, e.g. when the user cancels the delete confirmation.
        Hide();
    }
    private void OnShare()
    {
        ControllerInstance<RZFileSystemController>().DoOperation(EFileOperationType.FOT_SHARE);
        Hide();
    }
    private void OnCancel()
    {
        ControllerInstance<RZFileSystemController>().CancelOperation();
        Hide();
    }
    private void OnSelect()
    {
        ControllerInstance<RZFileSystemController>().OnSelectAll();
    }

    // operation
    public override void Show()
    {
        base.Show();
        CoreFramework.Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(false);
    }
    public override void Hide()
    {
        base.Hide();
        CoreFramework.Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
    }
}
