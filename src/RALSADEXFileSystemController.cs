/*
 * Drives the local file list screen. On enable it listens for local-file, connect and
 * remote-delete messages. It also asks an online device for its file list and card state, and
 * resets thumbnail loading. An operation mode decides what tapping a file does: open the player
 * over all local videos and photos, or toggle the file's selection. Delete and share act on the
 * list view's current selection, and delete asks for confirmation first. Mode changes go through
 * ChangeFileOperationType so the view is updated together with the stored mode.
 */
using System.Collections.Generic;

using CoreFramework;
using HardwareInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RALSADEXFileSystemController : PIFileSystemController
{
    /// <summary>
    /// Empty override, so the base class Start does not run.
    /// </summary>
    protected override void Start()
    {
    }
    protected override void OnEnable()
    {
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);

        // These three subscriptions are paired with the removals in OnDisable, so handlers are
        // only active while the screen is enabled.
        Message.AddListener<N_Broadcast_GetLocalFiles>(OnLocalGetFiles);
        Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.AddListener<N_Broadcast_DeleteRemoteFile>(OnRemoteFileDeleteCallback);


        StartUpdateRomoteFile();
        HardwareInterfaceManager.Instance.GetRemoteDeviceService().ResetThumbnailProcess();
        AppMain.Instance.ClearOnBackStack();
    }
    protected override void OnDisable()
    {
        Message.RemoveListener<N_Broadcast_GetLocalFiles>(OnLocalGetFiles);
        Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.RemoveListener<N_Broadcast_DeleteRemoteFile>(OnRemoteFileDeleteCallback);
    }

    public override void ChangeFileOperationType(EFileOperationType type)
    {
        // The mode is stored first and then pushed to the view, keeping the two in step.
        mFileOperationType = type;
        ViewInstance<RALSADEXFileSystemView>().UpdateOperationType(type);
    }

    public override void StartUpdateRomoteFile()
    {
        // When offline, no request is sent and the list shows only what is already known.
        if (HardwareInterfaceManager.Instance.IsOnline())
        {
            HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
            HardwareInterfaceManager.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
        }
    }

    public void DoOperation(EFileOperationType operaton)
    {
        if (operaton == EFileOperationType.FOT_DEL)
        {
            RALSADEXFileListView view = ViewInstance<RALSADEXFileSystemView>().mFileListView;
            List<RawFile> selectList = view.GetSelectList();
            // With a selection, the dialog's first callback deletes the files, closes the edit bar
            // and returns to FOT_NONE. The second callback stays in delete mode and reopens the
            // edit bar.
            if (selectList.Count > 0)
            {
                string msg = Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete");
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(msg,
                    () => { DeleteSelectedLocalFiles(selectList); ShowHideEditView(false); ChangeFileOperationType(EFileOperationType.FOT_NONE); },
                    () => { ChangeFileOperationType(EFileOperationType.FOT_DEL); UIViewSingleton<RALSADEXFileEditView>.Instance.Show(); });
            }
            else
            {
                string msg = Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_select_file");
                // With nothing selected, the user is told to select files, and the callback keeps
                // delete mode with the edit bar shown.
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(msg, () => { ChangeFileOperationType(EFileOperationType.FOT_DEL); UIViewSingleton<RALSADEXFileEditView>.Instance.Show(); }, null);
            }
        }
        else if (operaton == EFileOperationType.FOT_SHARE)
        {
            RALSADEXFileListView view = ViewInstance<RALSADEXFileSystemView>().mFileListView;
            List<RawFile> selectList = view.GetSelectList();
            // Only the first selected file is shared. The edit bar is closed and the mode reset
            // even when nothing is selected.
            if (selectList.Count > 0)
            {
                PIShareManager.Instance.Share(selectList[0], true);
            }
            ShowHideEditView(false);
            ChangeFileOperationType(EFileOperationType.FOT_NONE);
        }
    }

    public override void OnSelectAll()
    {
        ViewInstance<RALSADEXFileSystemView>().mFileListView.SetFileSelectAll();
    }

    public override void DoFileItemOperation(RawFile file)
    {
        if (mFileOperationType == EFileOperationType.FOT_NONE)
        {
            C2C_Show_Player msg = new C2C_Show_Player();
            // In normal mode, tapping a file opens the player over every local video and photo,
            // starting at the tapped file's index in that list.
            List<RawFile> list = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFiles(RawFile.LocationFlags.Local, RawFile.FileType.VideoAndPhoto);
            int current = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFileIndexInList(list, file);
            msg._Files = list;
            msg._StartIndex = current;
            msg._Loc = RawFile.LocationFlags.Local;
            Message.Send<C2C_Show_Player>(msg);
        }
        else if (mFileOperationType == EFileOperationType.FOT_DEL)
        {
            PIFileItemView item = ViewInstance<RALSADEXFileSystemView>().mFileListView.GetItemView(file);
            // In delete mode, a tap flips the file's selection. Files without an item view are
            // ignored.
            if (item != null)
                item.SetSelected(!item.IsSelected());
        }
    }
    protected override void DeleteSelectedLocalFiles(List<RawFile> selectList)
    {
        // The files are deleted and the completion toast is shown, then each file is removed from
        // the list view one by one.
        DeleteLocalFiles(selectList);
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_complete"));
        foreach (RawFile file in selectList)
        {
            DeleteFileUpdateView(file);
        }
    }
    public override void ShowHideEditView(bool b)
    {
        ViewInstance<RALSADEXFileSystemView>().ShowHideEditView(b);
    }
    protected override void DeleteFileUpdateView(RawFile file)
    {
        ViewInstance<RALSADEXFileSystemView>().DeleteFileUpdateView(file);
    }
    protected override void OnLocalGetFiles(N_Broadcast_GetLocalFiles msg)
    {
        // The message contents are not used; the whole file view is refilled.
        ViewInstance<RALSADEXFileSystemView>().FillFileView();
    }
}
