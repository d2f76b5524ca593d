/*
 * Extends the local file browser with a third page for dynamic-type (event) files, next to the
 * base photo and video pages. The current type is held in m_CurrentFileType. SetFileType keeps the
 * three toggles and the scroll-snap page in line with it, and the toggle callbacks and OnSnapOver
 * all go through SetFileType. Most list operations run the base version first and then repeat the
 * work on mEventListView, some of them only while the dynamic type is current.
 */
using System.Collections.Generic;
using CoreFramework;
using CustomExtension;
using HardwareInterface;
using HardwareInterface.Jalvator;
using UnityEngine;
using UnityEngine.UI;


public class JalvatorLocalFileListView : PILocalFileListView
{
    public Toggle mEventToggle;
    public PIFileListView mEventListView;
    public LayoutElement mEventFileLayoutElement;

    /// <summary>
    /// Sizes the event page's layout element to the current width and height of the parent
    /// transform's rect.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        mEventFileLayoutElement.preferredWidth = mParentTranform.rect.width;
        mEventFileLayoutElement.preferredHeight = mParentTranform.rect.height;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        mEventToggle.onValueChanged.AddListener(OnToggleEventVideo);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        mEventToggle.onValueChanged.RemoveListener(OnToggleEventVideo);
    }

    /// <summary>
    /// Replaces the base update by moving the marker along x with the scroll position, so 0 maps to
    /// -130, 0.5 to 0 and 1 to 130. The clamp keeps the marker in range when normalizedPosition
    /// leaves 0..1; for example, 1.2 would give 182 and is cut to 130.
    /// </summary>
    protected override void Update()
    {
        if (mScrollRect)
        {
            var pos = mMovableMarkRectTrans.anchoredPosition;
            pos.x = mScrollRect.normalizedPosition.x * 260 - 130;
            pos.x = Mathf.Clamp(pos.x, -130, 130);
            mMovableMarkRectTrans.anchoredPosition = pos;
        }
    }

    /// <summary>
    /// Sets the type, centres the matching snap page (0 photo, 1 video, 2 dynamic) and turns
    /// exactly one toggle on. Each toggle's code-added listeners are removed before isOn changes
    /// and added back afterwards, so setting isOn fires no handler. Without this, turning the event
    /// toggle on would call OnToggleEventVideo and so call SetFileType again. A type outside these
    /// three only updates m_CurrentFileType.
    /// </summary>
    public override void SetFileType(RawFile.FileType type)
    {
        m_CurrentFileType = type;
        if (type == RawFile.FileType.TYPE_PHOTO)
        {
            if (mScrollSnap)
            {
                mScrollSnap.SetCenterIndex(0);
            }
            mImageToggle.onValueChanged.RemoveAllListeners();
            mImageToggle.isOn = true;
            mImageToggle.onValueChanged.AddListener(OnToggleImage);
            mVideoToggle.onValueChanged.RemoveAllListeners();
            mVideoToggle.isOn = false;
            mVideoToggle.onValueChanged.AddListener(OnToggleVideo);
            mEventToggle.onValueChanged.RemoveAllListeners();
            mEventToggle.isOn = false;
            mEventToggle.onValueChanged.AddListener(OnToggleEventVideo);
        }
        else if (type == RawFile.FileType.TYPE_VIDEO)
        {
            if (mScrollSnap)
            {
                mScrollSnap.SetCenterIndex(1);
            }
            mImageToggle.onValueChanged.RemoveAllListeners();
            mImageToggle.isOn = false;
            mImageToggle.onValueChanged.AddListener(OnToggleImage);
            mVideoToggle.onValueChanged.RemoveAllListeners();
            mVideoToggle.isOn = true;
            mVideoToggle.onValueChanged.AddListener(OnToggleVideo);
            mEventToggle.onValueChanged.RemoveAllListeners();
            mEventToggle.isOn = false;
            mEventToggle.onValueChanged.AddListener(OnToggleEventVideo);
        }
        else if (type == RawFile.FileType.TYPE_DYNAMIC)
        {
            if (mScrollSnap)
            {
                mScrollSnap.SetCenterIndex(2);
            }
            mImageToggle.onValueChanged.RemoveAllListeners();
            mImageToggle.isOn = false;
            mImageToggle.onValueChanged.AddListener(OnToggleImage);
            mVideoToggle.onValueChanged.RemoveAllListeners();
            mVideoToggle.isOn = false;
            mVideoToggle.onValueChanged.AddListener(OnToggleVideo);
            mEventToggle.onValueChanged.RemoveAllListeners();
            mEventToggle.isOn = true;
            mEventToggle.onValueChanged.AddListener(OnToggleEventVideo);
        }
    }

    /// <summary>
    /// Fills the base lists, then passes the event list the local dynamic-type files in the form
    /// the service returns them: a map from string keys to file lists.
    /// </summary>
    public override void FillFileView()
    {
        base.FillFileView();
        HashMap<string, List<RawFile>> eventDic = HardwareInterfaceManager.Instance.GetLocalDeviceService()
           .GetFilesDicByCreateDay(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_DYNAMIC);
        mEventListView.FillFileView(eventDic);
    }

    /// <summary>
    /// The event list drops the file only while the dynamic type is current.
    /// </summary>
    public override void DeleteUpdateView(RawFile file)
    {
        base.DeleteUpdateView(file);

        if (m_CurrentFileType == RawFile.FileType.TYPE_DYNAMIC)
        {
            mEventListView.DeleteUpdateView(file);
        }
    }

    /// <summary>
    /// The base result takes priority; the event list is returned only when the base gives null and
    /// the dynamic type is current.
    /// </summary>
    protected override PIFileListView GetCurrentListViewByFileType()
    {
        var listView = base.GetCurrentListViewByFileType();
        if (listView == null && m_CurrentFileType == RawFile.FileType.TYPE_DYNAMIC)
        {
            return mEventListView;
        }
        return listView;
    }

    public override void SetFileSelectAll()
    {
        Debug.LogFormat("jalvator_localFileListView select all");
        base.SetFileSelectAll();

        if (m_CurrentFileType == RawFile.FileType.TYPE_DYNAMIC)
            mEventListView.SetFileSelectAll();
    }

    /// <summary>
    /// Appends the event list's selected local dynamic files to the list the base returns, whatever
    /// type is current, so the result can mix types.
    /// </summary>
    public override List<RawFile> GetSelectList()
    {
        var img = base.GetSelectList();
        var ev = mEventListView.GetSelectFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_DYNAMIC);

        img.AddRange(ev);
        Debug.LogFormat("jalvator_localFileListView getSelectList：{0}", img.Count);
        return img;
    }

    /// <summary>
    /// Searches the image, video and event lists by file name, in that order, and updates only the
    /// first item found. A file found in none of them is left alone, and the base version is not
    /// called.
    /// </summary>
    public override void UpdateItem(RawFile file, EFileOperationType operationtype, float progress)
    {
        var fItemView = mImageListView.GetItemView(file.getName());
        if (fItemView != null)
        {
            fItemView.UpdateView(operationtype, file, progress);
            return;
        }

        fItemView = mVideoListView.GetItemView(file.getName());
        if (fItemView != null)
        {
            fItemView.UpdateView(operationtype, file, progress);
            return;
        }

        fItemView = mEventListView.GetItemView(file.getName());
        if (fItemView != null)
        {
            fItemView.UpdateView(operationtype, file, progress);
        }
    }

    public override void UpdateOperationType(EFileOperationType operationtype)
    {
        base.UpdateOperationType(operationtype);
        mEventListView.UpdateOperationType(operationtype);
    }


    /// <summary>
    /// Acts only when the toggle turns on; turning it off does nothing here.
    /// </summary>
    void OnToggleEventVideo(bool b)
    {
        if (b)
        {
            m_CurrentFileType = RawFile.FileType.TYPE_DYNAMIC;
            SetFileType(m_CurrentFileType);
        }
    }

    /// <summary>
    /// Maps the snapped page object back to its file type. An object that matches none of the three
    /// pages changes nothing.
    /// </summary>
    protected override void OnSnapOver(GameObject centerObj, int index)
    {
        if (centerObj == mImageFileLayoutElement.gameObject)
        {
            SetFileType(RawFile.FileType.TYPE_PHOTO);
        }
        else if (centerObj == mVideoFileLayoutElement.gameObject)
        {
            SetFileType(RawFile.FileType.TYPE_VIDEO);
        }
        else if (centerObj == mEventFileLayoutElement.gameObject)
        {
            SetFileType(RawFile.FileType.TYPE_DYNAMIC);
        }
    }

    /// <summary>
    /// Locking (b true) disables the event toggle component, so it stops responding to input.
    /// </summary>
    public override void LockToggle(bool b)
    {
        base.LockToggle(b);
        mEventToggle.enabled = !b;
    }

    /// <summary>
    /// Looks only in the list for the current type, so an item on another page returns null, and so
    /// does an unknown type.
    /// </summary>
    public override PIFileItemView GetItemView(RawFile file)
    {
        if (m_CurrentFileType == RawFile.FileType.TYPE_PHOTO)
        {
            return mImageListView.GetItemView(file.getName());
        }

        if (m_CurrentFileType == RawFile.FileType.TYPE_VIDEO)
        {
            return mVideoListView.GetItemView(file.getName());
        }

        if (m_CurrentFileType == RawFile.FileType.TYPE_DYNAMIC)
        {
            return mEventListView.GetItemView(file.getName());
        }

        return null;
    }

    public override void Clear()
    {
        base.Clear();
        mEventListView.Clear();
    }
}
