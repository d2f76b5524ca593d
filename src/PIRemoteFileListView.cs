/*
 * Shows the files on the remote device on a photo page and a video page, with two tab toggles, a
 * sliding marker and a snap scroller, all kept in step through m_CurrentFileType. SetFileType
 * stores the type and pushes it to the snap and the toggles with the toggle listeners detached;
 * toggle clicks, snap events and refills all go through it. FillFileView asks the device service
 * for remote-flagged files grouped by creation day, gated by a flag in the UI state cache service.
 * OnEnable refills after SetDownloadDirty and shows a warning when the last cached card check
 * reports zero total and zero remaining space. Selection, deletion and lookup follow the current
 * page, while listing the selection, progress updates and clearing cover both pages.
 */
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using System.Collections.Generic;

public class PIRemoteFileListView : UIView
{
    public RectTransform mParentTranform;
    public LayoutElement mImageFileLayoutElement;
    public LayoutElement mVideoFileLayoutElement;

    public PIFileListView mImageListView;
    public PIFileListView mVideoListView;

    public Toggle mImageToggle;
    public Toggle mVideoToggle;

    protected ScrollSnap mScrollSnap;
    protected ScrollRect mScrollRect;
    public RectTransform mMovableMarkRectTrans;

    /// <summary>
    /// Raised by SetDownloadDirty. The next OnEnable consumes it by refilling both pages and then
    /// resetting it.
    /// </summary>
    [HideInInspector]
    public bool mDownloadDirty = false;

    /// <summary>
    /// SetFileType writes this field itself, so every path that changes the page records the new
    /// type here.
    /// </summary>
    protected RawFile.FileType m_CurrentFileType = RawFile.FileType.TYPE_PHOTO;

    protected override void Awake()
    {
        base.Awake();
        mScrollSnap = GetComponentInChildren<ScrollSnap>();
        // Takes the first ScrollSnap under this object and the ScrollRect beside it. OnEnable and
        // OnDisable use mScrollSnap without a null check.
        mScrollRect = mScrollSnap.gameObject.GetComponent<ScrollRect>();
    }

    protected override void Start()
    {
        // 先执行基类Start，否则会覆盖本类Start执行的操作
        base.Start();

        // Each page takes the parent rect's full size, so one page fills the scrolling area.
        mImageFileLayoutElement.preferredWidth = mParentTranform.rect.width;
        mImageFileLayoutElement.preferredHeight = mParentTranform.rect.height;
        mVideoFileLayoutElement.preferredWidth = mParentTranform.rect.width;
        mVideoFileLayoutElement.preferredHeight = mParentTranform.rect.height;

        SetFileType(m_CurrentFileType);
    }

    protected virtual void Update()
    {
        if (mScrollRect)
        {
            // 调整滑块位置
            Vector2 anchorPos = mMovableMarkRectTrans.anchoredPosition;
            // Maps normalizedPosition.x from 0..1 onto -100..100; for example, 0.25 gives -50. The
            // clamp keeps the marker within ±100 if the scroll position passes outside 0..1.
            anchorPos.x = mScrollRect.normalizedPosition.x * 200f - 100f;
            anchorPos.x = Mathf.Clamp(anchorPos.x, -100f, 100f);
            mMovableMarkRectTrans.anchoredPosition = anchorPos;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Paired with the removals in OnDisable, so snap callbacks only arrive while the view is
        // enabled.
        mScrollSnap.onCenter += OnSnapOver;
        mScrollSnap.onInit += OnSnapInit;

        this.ControllerInstance<PIFileSystemController>().ShowHideEditView(false);

        mImageToggle.onValueChanged.AddListener(OnToggleImage);
        mVideoToggle.onValueChanged.AddListener(OnToggleVideo);
        
        if (mDownloadDirty)
        {
            FillFileView();
            mDownloadDirty = false;
        }

        // Unlocks the tabs in case they were still locked when the view was last hidden.
        LockToggle(false);

        // 检查 SD 卡是否被工具移除
        RSP_CHECK_TF_CARD_CMD LastTFCardState = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_CHECK_TF_CARD_CMD>();
        // Reads the last stored TF card check response, and skips the check when none is stored. A
        // total and a remaining value that are both zero are taken as the card being absent. In
        // that case a waiting-lock confirm message with the card-insert text is shown, with an
        // empty confirm action.
        if (LastTFCardState != null)
        {
            if (LastTFCardState.GetTotal() == 0 && LastTFCardState.GetRemain() == 0)
            {
                MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(
                    Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_card_insert"),
                    () =>
                    {
                    },
                    null,
                    -1f,
                    PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK,
                    PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

                return;
            }
        }
    }

    protected override void OnDisable()
    {
        mScrollSnap.onCenter -= OnSnapOver;
        mScrollSnap.onInit -= OnSnapInit;

        this.ControllerInstance<PIFileSystemController>().ShowHideEditView(false);

        // Removes every runtime listener on both toggles, including any that other code added.
        mImageToggle.onValueChanged.RemoveAllListeners();
        mVideoToggle.onValueChanged.RemoveAllListeners();

        base.OnDisable();
    }

    public virtual void SetFileType(RawFile.FileType type)
    {
        // Stored before the branches, so even a type other than photo or video is recorded,
        // although nothing else changes for it.
        m_CurrentFileType = type;
        if (type == RawFile.FileType.TYPE_PHOTO)
        {
            // Skipped when Awake found no ScrollSnap; the toggles are still updated.
            if (mScrollSnap) { mScrollSnap.SetCenterIndex(0); }
            // Listeners are detached around each isOn change so that setting it does not fire
            // OnToggleImage or OnToggleVideo and re-enter this method.
            mImageToggle.onValueChanged.RemoveAllListeners();
            mImageToggle.isOn = true;
            mImageToggle.onValueChanged.AddListener(OnToggleImage);
            mVideoToggle.onValueChanged.RemoveAllListeners();
            mVideoToggle.isOn = false;
            mVideoToggle.onValueChanged.AddListener(OnToggleVideo);

        }
        else if (type == RawFile.FileType.TYPE_VIDEO)
        {
            if (mScrollSnap) { mScrollSnap.SetCenterIndex(1); }
            mImageToggle.onValueChanged.RemoveAllListeners();
            mImageToggle.isOn = false;
            mImageToggle.onValueChanged.AddListener(OnToggleImage);
            mVideoToggle.onValueChanged.RemoveAllListeners();
            mVideoToggle.isOn = true;
            mVideoToggle.onValueChanged.AddListener(OnToggleVideo);
        }
    }

    public virtual void FillFileView()
    {
        // 先检测是否需要更新列表
        if (MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView)
        {
            // 非法文件夹过滤与分类，文件夹里面没有合法文件也会过滤掉
            HashMap<string, List<RawFile>> filesDic = null;
            // Set when either type yields at least one day group.
            bool needUpdate = false;

            // Each type is fetched with the Remote location flag and filled into its own page,
            // whichever page is showing.
            filesDic = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFilesDicByCreateDay(
                         RawFile.LocationFlags.Remote,
                         RawFile.FileType.TYPE_PHOTO);
            mImageListView.FillFileView(filesDic);

            if (filesDic.GetCount() > 0) { needUpdate = true; }

            filesDic = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFilesDicByCreateDay(
                        RawFile.LocationFlags.Remote,
                        RawFile.FileType.TYPE_VIDEO);
            mVideoListView.FillFileView(filesDic);

            if (filesDic.GetCount() > 0) { needUpdate = true; }

            // 标记更新状态
            if (needUpdate)
            {
                // Cleared only when something was found, so an empty result leaves the flag set
                // and the next call tries again.
                MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsRemoteUpdateFileView = false;
            }

            // Restores the snap position and the toggle states for the stored type after the
            // rebuild.
            SetFileType(m_CurrentFileType);
        }
    }

    public virtual void DeleteUpdateView(RawFile file)
    {
        if (m_CurrentFileType == RawFile.FileType.TYPE_PHOTO)
        {
            // The deletion is passed only to the page of the current type.
            mImageListView.DeleteUpdateView(file);
        }
        else if (m_CurrentFileType == RawFile.FileType.TYPE_VIDEO)
        {
            mVideoListView.DeleteUpdateView(file);
        }
    }

    protected virtual PIFileListView GetCurrentListViewByFileType()
    {
        if (m_CurrentFileType == RawFile.FileType.TYPE_PHOTO)
        {
            return mImageListView;
        }
        else if (m_CurrentFileType == RawFile.FileType.TYPE_VIDEO)
        {
            return mVideoListView;
        }

        // Returned for any type other than photo or video.
        return null;
    }

    public virtual void SetFileSelectAll()
    {
        if (m_CurrentFileType == RawFile.FileType.TYPE_PHOTO)
        {
            mImageListView.SetFileSelectAll();
        }
        else if (m_CurrentFileType == RawFile.FileType.TYPE_VIDEO)
        {
            mVideoListView.SetFileSelectAll();
        }
    }

    public virtual List<RawFile> GetSelectList()
    {
        // Selections from both pages are merged, with photos first, regardless of the visible
        // page.
        List<RawFile> images = mImageListView.GetSelectFiles(RawFile.LocationFlags.Remote, RawFile.FileType.TYPE_PHOTO);
        List<RawFile> videos = mVideoListView.GetSelectFiles(RawFile.LocationFlags.Remote, RawFile.FileType.TYPE_VIDEO);

        List<RawFile> ret = new List<RawFile>();
        ret.AddRange(images);
        ret.AddRange(videos);

        return ret;
    }

    public virtual void UpdateItem(RawFile file, EFileOperationType operationtype, float progress)
    {
        // Searches by file name on the photo page, then on the video page. Only the first match is
        // updated, and an unknown name does nothing.
        var itemview = mImageListView.GetItemView(file.getName());
        if (itemview != null) { itemview.UpdateView(operationtype, file, progress); return; }
        itemview = mVideoListView.GetItemView(file.getName());
        if (itemview != null) { itemview.UpdateView(operationtype, file, progress); return; }
    }

    public virtual void UpdateOperationType(EFileOperationType operationtype)
    {
        // Both pages receive the operation type, whatever page is current.
        mImageListView.UpdateOperationType(operationtype);
        mVideoListView.UpdateOperationType(operationtype);
    }
    #region UI
    protected void OnToggleImage(bool b)
    {
        // Only the toggle switching on acts, so the other toggle's off event does not repeat the
        // work.
        if (b)
        {
            m_CurrentFileType = RawFile.FileType.TYPE_PHOTO;
            SetFileType(m_CurrentFileType);

            Simple_Msg.Send<V2V_CheckFileList_Empty>();
        }
    }

    protected void OnToggleVideo(bool b)
    {
        if (b)
        {
            m_CurrentFileType = RawFile.FileType.TYPE_VIDEO;
            SetFileType(m_CurrentFileType);

            Simple_Msg.Send<V2V_CheckFileList_Empty>();
        }
    }

    protected virtual void OnSnapOver(GameObject centerObj, int index)
    {
        // SetFileType records the type, so no separate assignment is needed here. A centered
        // object that matches neither page is ignored.
        if (centerObj == mImageFileLayoutElement.gameObject)
        {
            SetFileType(RawFile.FileType.TYPE_PHOTO);
        }
        else if (centerObj == mVideoFileLayoutElement.gameObject)
        {
            SetFileType(RawFile.FileType.TYPE_VIDEO);
        }
    }

    private void OnSnapInit()
    {
        // After the snap initializes, the stored type is re-applied so the snap and the toggles
        // agree with it.
        SetFileType(m_CurrentFileType);
    }
    #endregion

    public void SetDownloadDirty()
    {
        mDownloadDirty = true;
    }

    public virtual void LockToggle(bool b)
    {
        // Disabling the Toggle components blocks input without changing isOn.
        mImageToggle.enabled = !b;
        mVideoToggle.enabled = !b;
    }

    public virtual PIFileItemView GetItemView(RawFile file)
    {
        // Looks only on the page of the current type, so a file on the other page yields null.
        if (m_CurrentFileType == RawFile.FileType.TYPE_PHOTO)
        {
            return mImageListView.GetItemView(file.getName());
        }
        else if (m_CurrentFileType == RawFile.FileType.TYPE_VIDEO)
        {
            return mVideoListView.GetItemView(file.getName());
        }

        return null;
    }

    public virtual void Clear()
    {
        // Clears both pages. The remote cache flag is left as it is, so a refill still depends on
        // it.
        mImageListView.Clear();
        mVideoListView.Clear();
    }

    public RawFile.FileType GetCurrentType()
    {
        return m_CurrentFileType;
    }
}
