/*
 * Edit bar for the file list. Its cancel, select-all and delete buttons forward to the file system
 * controller. Cancel and delete then close the bar, while select-all leaves it open.
 */
using CoreFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RALSADEXFileEditView : UIViewSingleton<RALSADEXFileEditView>
{
    public Button _CancelBtn;
    public Button _SelectBtn;
    public Button _DeleteBtn;
    private bool isChooseAll = false;

    protected override void Start()
    {
        base.Start();

        // Listeners are added once in Start and removed in OnDestroy, so they persist across Hide
        // and Show.
        this._CancelBtn.onClick.AddListener(OnCancel);
        this._SelectBtn.onClick.AddListener(OnSelect);
        this._DeleteBtn.onClick.AddListener(OnDelete);
    }

    protected override void OnDestroy()
    {
        this._CancelBtn.onClick.RemoveAllListeners();
        this._SelectBtn.onClick.RemoveAllListeners();
        this._DeleteBtn.onClick.RemoveAllListeners();

        base.OnDestroy();
    }


    void OnDelete()
    {
        ControllerInstance<RALSADEXFileSystemController>().DoOperation(EFileOperationType.FOT_DEL);
        Hide();
    }
    void OnShare()
    {
        ControllerInstance<RALSADEXFileSystemController>().DoOperation(EFileOperationType.FOT_SHARE);
        Hide();
    }
    void OnCancel()
    {
        ControllerInstance<RALSADEXFileSystemController>().CancelOperation();
        Hide();
    }
    void OnSelect()
    {
        // Unlike cancel and delete, this leaves the bar open.
        ControllerInstance<RALSADEXFileSystemController>().OnSelectAll();
    }



    public override void Show()
    {
        base.Show();
    }
    public override void Hide()
    {
        base.Hide();
    }
}
