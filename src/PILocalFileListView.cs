/*
 * Shows the locally stored files on two swipeable pages, one for photos and one for videos, with a
 * pair of tab toggles and a sliding marker that follow the page. The current type in
 * m_CurrentFileType is changed by the toggles and by snap events. SetFileType pushes that type
 * back to the snap and the toggles, with the toggle listeners detached so the update does not
 * re-enter the handlers. FillFileView loads both pages from the local device service, grouped by
 * creation day and gated by a flag in the UI state cache service; OnEnable also runs it after
 * SetDownloadDirty. Selection, deletion and item lookup go to the page of the current type, while
 * listing the selection, progress updates and clearing cover both pages.
 */
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using System.Collections.Generic;

public class PILocalFileListView : UIView
{
    public GameObject mDirBrowserPanelObj;
    public InputField mDirPathInput;
    public Button mBrowserBtn;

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
    /// Set by SetDownloadDirty while the view may be hidden. OnEnable then refills both pages and
    /// clears the flag, so a refresh requested while disabled runs the next time the view is shown.
    /// </summary>
    [HideInInspector]
    public bool mDownloadDirty = false;

    /// <summary>
    /// Starts on photos. SetFileType in this class does not write this field, so the toggle and
    /// snap handlers store the new type themselves before calling it.
    /// </summary>
    protected RawFile.FileType m_CurrentFileType = RawFile.FileType.TYPE_PHOTO;

    protected override void Awake()
    {
        base.Awake();
        // Takes the first ScrollSnap under this object and the ScrollRect on the same GameObject.
        // OnEnable, OnDisable and SetFileType use mScrollSnap without a null check, so the
        // hierarchy must contain one.
        mScrollSnap = GetComponentInChildren<ScrollSnap>();
        mScrollRect = mScrollSnap.gameObject.GetComponent<ScrollRect>();
    }

    protected override void Start()
    {
        // 先执行基类Start，否则会覆盖本类Start执行的操作
        base.Start();

        // Gives each page the parent rect's full width and height, so one page fills the area the
        // snap scrolls through.
        mImageFileLayoutElement.preferredWidth = mParentTranform.rect.width;
        mImageFileLayoutElement.preferredHeight = mParentTranform.rect.height;
        mVideoFileLayoutElement.preferredWidth = mParentTranform.rect.width;
        mVideoFileLayoutElement.preferredHeight = mParentTranform.rect.height;

        // Applies the starting type to the snap and the toggles once the page sizes are set.
        SetFileType(m_CurrentFileType);
    }

    protected virtual void Update()
    {
        if (mScrollRect)
        {
            // 调整滑块位置
            Vector2 anchorPos = mMovableMarkRectTrans.anchoredPosition;
            // Maps normalizedPosition.x from 0..1 onto -100..100: 0 gives -100, 0.5 gives 0 and 1
            // gives 100. The clamp holds the marker at the ends if the position goes past that
            // range; for example, 1.1 would give 120, which is cut to 100.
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
        // Snap events are added here and removed in OnDisable, so they only reach this view while
        // it is enabled. The toggle listeners follow the same pattern.
        mScrollSnap.onCenter += OnSnapOver;
        mScrollSnap.onInit += OnSnapInit;
        mImageToggle.onValueChanged.AddListener(OnToggleImage);
        mVideoToggle.onValueChanged.AddListener(OnToggleVideo);

        this.ControllerInstance<PIFileSystemController>().ShowHideEditView(false);

        if (mDownloadDirty)
        {
            FillFileView();
            mDownloadDirty = false;
        }

        // Re-enables both toggles in case a LockToggle(true) was still in effect when the view was
        // hidden.
        LockToggle(false);
    }

    protected override void OnDisable()
    {
        mScrollSnap.onCenter -= OnSnapOver;
        mScrollSnap.onInit -= OnSnapInit;

        this.ControllerInstance<PIFileSystemController>().ShowHideEditView(false);

        // RemoveAllListeners drops every runtime listener on these toggles, not only the two added
        // in OnEnable.
        mImageToggle.onValueChanged.RemoveAllListeners();
        mVideoToggle.onValueChanged.RemoveAllListeners();
        base.OnDisable();
    }

    public virtual void SetFileType(RawFile.FileType type)
    {
        // Each branch detaches a toggle's listeners before setting isOn and reattaches them
        // afterwards. Without this, a programmatic change would call OnToggleImage or
        // OnToggleVideo, which call back into this method. Any type other than photo or video
        // changes nothing.
        if (type == RawFile.FileType.TYPE_PHOTO)
        {
            // Index 0 is the photo page and index 1 the video page.
            mScrollSnap.SetCenterIndex(0);
            mImageToggle.onValueChanged.RemoveAllListeners();
            mImageToggle.isOn = true;
            mImageToggle.onValueChanged.AddListener(OnToggleImage);
            mVideoToggle.onValueChanged.RemoveAllListeners();
            mVideoToggle.isOn = false;
            mVideoToggle.onValueChanged.AddListener(OnToggleVideo);
        }
        else if (type == RawFile.FileType.TYPE_VIDEO)
        {
            mScrollSnap.SetCenterIndex(1);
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
        if (MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsLocalUpdateFileView)
        {
            // 非法文件夹过滤与分类，文件夹里面没有合法文件也会过滤掉
            HashMap<string, List<RawFile>> filesDic = null;
            // Becomes true if either type returns at least one day group.
            bool needUpdate = false;

            // Photos and videos are fetched and filled separately, and both pages are rebuilt
            // whichever one is showing.
            filesDic = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFilesDicByCreateDay(
                         RawFile.LocationFlags.Local,
                         RawFile.FileType.TYPE_PHOTO);
            mImageListView.FillFileView(filesDic);

            if (filesDic.GetCount() > 0) { needUpdate = true; }

            filesDic = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFilesDicByCreateDay(
                        RawFile.LocationFlags.Local,
                        RawFile.FileType.TYPE_VIDEO);
            mVideoListView.FillFileView(filesDic);

            if (filesDic.GetCount() > 0) { needUpdate = true; }

            // 标记更新状态
            if (needUpdate)
            {
                // The cache flag is cleared only when something was found. If both results are
                // empty it stays set, so the next FillFileView fetches again.
                MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService()._IsLocalUpdateFileView = false;
            }

            // Re-applies the current type to the snap position and the toggles after the pages are
            // rebuilt.
            SetFileType(m_CurrentFileType);
        }
    }

    public virtual void DeleteUpdateView(RawFile file)
    {
        if (m_CurrentFileType == RawFile.FileType.TYPE_PHOTO)
        {
            // Only the page of the current type is told about the deletion.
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
        // Collects selections from both pages, not just the visible one, and returns them as one
        // list with photos first and videos after.
        List<RawFile> images = mImageListView.GetSelectFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_PHOTO);
        List<RawFile> videos = mVideoListView.GetSelectFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_VIDEO);

        List<RawFile> ret = new List<RawFile>();
        ret.AddRange(images);
        ret.AddRange(videos);

        return ret;
    }

    public virtual void UpdateItem(RawFile file, EFileOperationType operationtype, float progress)
    {
        // Looks the item up by file name, first on the photo page and then on the video page. The
        // first match gets the update, and a name found on neither page is ignored.
        var itemview = mImageListView.GetItemView(file.getName());
        if (itemview != null) { itemview.UpdateView(operationtype, file, progress); return; }
        itemview = mVideoListView.GetItemView(file.getName());
        if (itemview != null) { itemview.UpdateView(operationtype, file, progress); return; }
    }

    public virtual void UpdateOperationType(EFileOperationType operationtype)
    {
        // Applied to both pages, whatever the current type.
        mImageListView.UpdateOperationType(operationtype);
        mVideoListView.UpdateOperationType(operationtype);
    }

    protected void OnToggleImage(bool b)
    {
        // Only the toggle turning on does anything, so the other toggle's matching off event is
        // ignored and one switch stores and applies the type once.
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

    /// <summary>
    /// A snap to the photo or video page stores that type in m_CurrentFileType and sets the tabs
    /// through SetFileType.
    /// </summary>
    protected virtual void OnSnapOver(GameObject centerObj, int index)
    {
        // Compares the centered object with each page's GameObject. Any other centered object
        // leaves the type unchanged.
        if (centerObj == mImageFileLayoutElement.gameObject)
        {
            m_CurrentFileType = RawFile.FileType.TYPE_PHOTO;
            SetFileType(RawFile.FileType.TYPE_PHOTO);
        }
        else if (centerObj == mVideoFileLayoutElement.gameObject)
        {
            m_CurrentFileType = RawFile.FileType.TYPE_VIDEO;
            SetFileType(RawFile.FileType.TYPE_VIDEO);
        }
    }

    private void OnSnapInit()
    {
        // Once the snap reports that it has initialized, the stored type is applied again so the
        // snap position matches it.
        SetFileType(m_CurrentFileType);
    }

    public void SetDownloadDirty()
    {
        mDownloadDirty = true;
    }

    public virtual void LockToggle(bool b)
    {
        // A disabled Toggle component ignores input but keeps its isOn value.
        mImageToggle.enabled = !b;
        mVideoToggle.enabled = !b;
    }

    public virtual PIFileItemView GetItemView(RawFile file)
    {
        // Unlike UpdateItem, this searches only the page of the current type. It returns null for
        // a file on the other page.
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
        // The cache flag is not touched here, so a later FillFileView still refills only if that
        // flag is set.
        mImageListView.Clear();
        mVideoListView.Clear();
    }

    public RawFile.FileType GetCurrentType()
    {
        return m_CurrentFileType;
    }
}
