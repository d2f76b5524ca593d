/*
 * Drives the local video file browser. It routes broadcast messages to RZFileSystemView, tracks
 * the operation mode (none or delete) and runs delete and share on the selection. OnEnable
 * subscribes to local-file, connect and remote-delete messages, rescans local files and requests
 * the remote file list and card status when online. OnDisable removes the same subscriptions.
 * Tapping an item opens the player in browse mode or toggles the item's selection in delete mode.
 * Mode changes go through ChangeFileOperationType so that the view's toggle and list follow.
 */
using System.Collections.Generic;
using CoreFramework;
using HardwareInterface;
using UnityEngine;

public class RZFileSystemController : PIFileSystemController
{
    protected override void Start()
    {
        // Starts a local file scan. A later N_Broadcast_GetLocalFiles message is handled by
        // OnLocalGetFiles, which refills the view.
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();
    }
    protected override void OnEnable()
    {
        Bool_Base_Msg.Send<V2V_ShowHideSwitchBar>(true);
        Message.AddListener<N_Broadcast_GetLocalFiles>(OnLocalGetFiles);
        Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.AddListener<N_Broadcast_DeleteRemoteFile>(OnRemoteFileDeleteCallback);
        // Listeners are added before the scan and the remote requests, so replies to them reach
        // this controller.
        MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().CheckLocalFiles();
        StartUpdateRomoteFile();
        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().ResetThumbnailProcess();
        MonoSingleton<AppMain>.Instance.ClearOnBackStack();
    }
    protected override void OnDisable()
    {
        Message.RemoveListener<N_Broadcast_GetLocalFiles>(OnLocalGetFiles);
        Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.RemoveListener<N_Broadcast_DeleteRemoteFile>(OnRemoteFileDeleteCallback);
        MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().ResetThumbnailProcess();
    }
    public override void ChangeFileOperationType(EFileOperationType type)
    {
        // Stores the mode that DoFileItemOperation reads, then pushes it to the view so the edit
        // toggle and the item visuals match.
        mFileOperationType = type;
        ViewInstance<RZFileSystemView>().UpdateOperationType(type);
    }

    public override void StartUpdateRomoteFile()
    {
        // When the device is offline nothing is requested, and only local files are listed.
        if (MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
        {
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_FILE_LIST);
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
        }
    }
    public void DoOperation(EFileOperationType operaton)
    {
        // With a selection, deleting asks for confirmation. Confirm deletes, closes edit mode and
        // returns to FOT_NONE. Cancel restores delete mode and re-shows the edit bar, which
        // RZFileEditView hides right after calling this method. With nothing selected, a notice
        // appears and its OK does the same restore.
        if (operaton == EFileOperationType.FOT_DEL)
        {
            RZFileListView view = ViewInstance<RZFileSystemView>().mFileListView;
            // The confirm callback captures this copied list, so it deletes the files that were
            // selected when delete was tapped.
            List<RawFile> selectlist = view.GetSelectList();            
            if (selectlist.Count > 0)
            {
                string warning = Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete");
              
                MonoSingleton<PIConfirmMessageViewManager>.Instance
                .Show(warning,
                      delegate
                      {
                          DeleteSelectedLocalFiles(selectlist);
                          ShowHideEditView(false);
                          ChangeFileOperationType(EFileOperationType.FOT_NONE);                          
                      },
                      delegate
                      {
                          ChangeFileOperationType(EFileOperationType.FOT_DEL);
                          UIViewSingleton<RZFileEditView>.Instance.Show();
                      }, -1.0f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, 
                      PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }
            else
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance
                .Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_select_file"),
                     delegate
                     {
                         ChangeFileOperationType(EFileOperationType.FOT_DEL);
                         UIViewSingleton<RZFileEditView>.Instance.Show();
                     },
                     null, -1.0f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE,
                     PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
            }

        }else if (operaton == EFileOperationType.FOT_SHARE)
        {
            List<RawFile> selectlist = ViewInstance<RZFileSystemView>().mFileListView.GetSelectList(); 
            if (selectlist.Count > 0)
            {
                // Only the first selected file is shared; with three selected, only selectlist[0]
                // is passed. Edit mode closes whether or not anything was selected.
                MonoSingleton<PIShareManager>.Instance.Share (selectlist[0],true);
            }
            ShowHideEditView(false);
            ChangeFileOperationType(EFileOperationType.FOT_NONE);

        }
    }
    public override void OnSelectAll()
    {
        ViewInstance<RZFileSystemView>().mFileListView.SetFileSelectAll();
    }
    public override void DoFileItemOperation(RawFile file)
    {
        // In browse mode a tap opens the player over the full local video list, starting at the
        // tapped file's index in that list.
        if (mFileOperationType == EFileOperationType.FOT_NONE)
        {
            C2C_Show_Player msg = new C2C_Show_Player();
            List<RawFile> list = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_VIDEO);
            int index = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFileIndexInList(list, file);
            msg._Files = list;
            msg._StartIndex = index;
            msg._Loc = RawFile.LocationFlags.Local;
            Message.Send(msg);
        }
        else if(mFileOperationType == EFileOperationType.FOT_DEL)
        {
            // In delete mode a tap flips the item's selection instead of opening it.
            PIFileItemView itemview = ViewInstance<RZFileSystemView>().mFileListView.GetItemView(file);
            if (itemview != null)
            {
                itemview.SetSelected(!itemview.IsSelected());
            }
        }
    }
    protected override void DeleteSelectedLocalFiles(List<RawFile> selectList)
    {
        // Deletes the files first, then shows the completion toast, then removes each file's row
        // from the list.
        DeleteLocalFiles(selectList);
        UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("file_warning_delete_complete"));
        foreach (RawFile file in selectList)
        {
            DeleteFileUpdateView(file);
        }
    }

    public override void ShowHideEditView(bool b)
    {   
        ViewInstance<RZFileSystemView>().ShowHideEditView(b);
    }

    protected override void DeleteFileUpdateView(RawFile file)
    {
        ViewInstance<RZFileSystemView>().DeleteFileUpdateView(file);
    }
    protected override void OnLocalGetFiles(N_Broadcast_GetLocalFiles msg)
    {
        // Any local-file broadcast rebuilds the whole list view.
        ViewInstance<RZFileSystemView>().FillFileView();
    }

}
