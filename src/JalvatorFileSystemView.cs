/*
 * Restricts the remote file list to dynamic files on request; when the file list is empty, it
 * closes the edit view but keeps the edit toggle visible.
 */
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;

public class JalvatorFileSystemView : PIFileSystemView
{
    public void ChangeToRemoteEventView()
    {
        mRemoteFileListView.SetFileType(RawFile.FileType.TYPE_DYNAMIC);
    }

    protected override void OnFileListEmpty(V2V_FileList_Empty msg)
    {
        ShowHideEditView(false);
        mToggleFileEdit.gameObject.SetActive(true);
    }
}
