/*
 * Shows files grouped by day in a scrolling list that is built in pages. FillFileView copies the
 * day-to-files map into _FileMap, destroys the old views and builds day groups until at least
 * _PageItemCount item views exist or every file is built; each later scroll-bottom event builds
 * the next unfinished day. _FileMap holds the data, _ContentEntityMap holds the built views, and
 * _CurrentLoadedDay is the index in _FileMap of the next day to build. Selection, deletes and
 * operation-type changes act on built views, deletes also remove unbuilt files from _FileMap, and
 * select-all mode fetches every file from the local device service.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using CoreFramework;
using HardwareInterface;
using UnityEngine.Events;

public class PIFileListView : CoreFramework.UIView {

    /// <summary>
    /// One day's group: its header bar and the item views built so far, keyed by file name. Clear
    /// destroys the bar and each item object and empties the group so the caller can drop it.
    /// </summary>
    public class OneDayFiles {
        public string _CreateTime;
        public GameObject _CreateTimeBar;
        public HashMap<string, PIFileItemView> _FileItemsDic = new HashMap<string, PIFileItemView>();

        public void Clear() {
            if(_CreateTimeBar) {
                GameObject.Destroy(_CreateTimeBar);
            }
            for(int i = 0; i < _FileItemsDic.GetCount(); ++i) {
                PIFileItemView v = _FileItemsDic.GetValueFromKeyIndex(i);
                GameObject.Destroy(v.gameObject);
            }
            _FileItemsDic.Clear();
            _CreateTime = null;
        }

        public PIFileItemView GetFileItem(string filename) {
            return _FileItemsDic.GetValueFromKey(filename);
        }

    }

    /// <summary>
    /// Index in _FileMap of the next day to build. It advances only once a day's list is fully
    /// built (or is null or empty), so a day cut short is resumed by the next OnScrollBottom call.
    /// </summary>
    private int _CurrentLoadedDay = 0;

    //from prefab
    public Transform _ContentTrans;
    public UIItemBase _ItemsTemplate;
    public GameObject mCreateTimeBarPrefab;
    public GameObject mFirstBarPrefab;

    //container of one day
    private HashMap<string, OneDayFiles> _ContentEntityMap = new HashMap<string, OneDayFiles>();

    /// <summary>
    /// Day key to the full list of that day's files, whether built or not; the key index order here
    /// is the order days are built in, and TotalFileCount counts from it.
    /// </summary>
    HashMap<string, List<RawFile>> _FileMap = new HashMap<string, List<RawFile>>();

    GameObject mFirstBar;

    public GameObject _EmptyGo;

    /// <summary>
    /// Item limit passed to CreateOneDay on each call, and the stop threshold for the first fill in
    /// FillFileView.
    /// </summary>
    private int _PageItemCount = 100;

    /// <summary>
    /// Set when SetFileSelectAll selects everything, which makes GetSelectFiles fetch all files
    /// from the device service instead of reading views; deletes and deselect-all reset it.
    /// </summary>
    public bool mIsSelectedAll;

    public PIFileListView() {
    }

    /// <summary>
    /// Emptiness is judged from the data in _FileMap, not from built views, and the result is
    /// announced with V2V_FileList_Empty (_b true when empty); the file system view listens for it
    /// to hide its edit toggle.
    /// </summary>
    public void CheckEmpty() {
        if(TotalFileCount() > 0) {
            _EmptyGo.SetActive(false);
            Message.Send<V2V_FileList_Empty>(new V2V_FileList_Empty() { _Sender = this, _b = false });
        } else {
            _EmptyGo.SetActive(true);
            Message.Send<V2V_FileList_Empty>(new V2V_FileList_Empty() { _Sender = this, _b = true });
        }
    }

    /// <summary>
    /// Pushes the new operation type to every built item, passing no file and zero progress.
    /// </summary>
    public void UpdateOperationType(EFileOperationType operationtype) {
        for(int i = 0; i < _ContentEntityMap.GetCount(); ++i) {
            OneDayFiles onedayfiles = _ContentEntityMap.GetValueFromKeyIndex(i);
            if(onedayfiles != null) {
                if(onedayfiles._FileItemsDic != null) {
                    for(int j = 0; j < onedayfiles._FileItemsDic.GetCount(); ++j) {
                        PIFileItemView itemview = onedayfiles._FileItemsDic.GetValueFromKeyIndex(j);
                        itemview.UpdateView(operationtype, null, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Files whose view has not been built yet are ignored.
    /// </summary>
    public void UpdateItem(RawFile file, EFileOperationType operationtype, float progress) {
        PIFileItemView v = GetItemView(file.getName());
        if(v != null) {
            v.UpdateView(operationtype, file, progress);
        }
    }

    /// <summary>
    /// Builds item views for one day, creating its header bar the first time the day is seen. Items
    /// at indices below the number already built are skipped, so a repeat call for the same day
    /// continues where the last one stopped; this relies on the list keeping its order between
    /// calls. _CurrentLoadedDay moves on only when the day is complete or its list is null or
    /// empty.
    /// </summary>
    void CreateOneDay(string createday, List<RawFile> files, int count) {
        if(files != null && files.Count > 0) {
            OneDayFiles onedayfiles = null;
            if(_ContentEntityMap.ContainsKey(createday)) {
                onedayfiles = _ContentEntityMap.GetValueFromKey(createday);
            } else {
                onedayfiles = new OneDayFiles();
                GameObject barView = GameObject.Instantiate(mCreateTimeBarPrefab);
                barView.SetActive(true);
                SetTransformZero(barView, _ContentTrans.gameObject);
                Text txt = barView.GetComponentInChildren<Text>(true);
                txt.text = createday;
                barView.name = createday;
                onedayfiles._CreateTime = createday;
                onedayfiles._CreateTimeBar = barView;
            }

            int builtCount = onedayfiles._FileItemsDic.GetCount();
            int current = 0;

            for(int i = 0; i < files.Count; ++i) {
                if(i < builtCount) {
                    continue;
                }
                RawFile f = files[i];
                if(current > count) {
                    break;
                }
                PIFileItemView itemview = this.CreateItem();
                itemview.UpdateView(this.ControllerInstance<PIFileSystemController>().mFileOperationType, f, 0);
                onedayfiles._FileItemsDic.Add(f.getName(), itemview);
                ++current;
            }

            // A new group is registered only after its items are built; an existing group is
            // already in the map.
            if(!_ContentEntityMap.ContainsKey(createday)) {
                _ContentEntityMap.Add(createday, onedayfiles);
            }

            builtCount = onedayfiles._FileItemsDic.GetCount();
            if(builtCount >= files.Count) {
                ++_CurrentLoadedDay;
            }
        } else {
            ++_CurrentLoadedDay;
        }
        // Leaves the scroll position just above the bottom after each page is added.
        base.gameObject.GetComponentInChildren<ScrollRect>(true).verticalNormalizedPosition = 0.001f;
    }

    /// <summary>
    /// Counts built item views across all day groups, unlike TotalFileCount, which counts files in
    /// _FileMap.
    /// </summary>
    int TotalFileItemCount() {
        int count = 0;
        for(int i = 0; i < _ContentEntityMap.GetCount(); ++i) {
            OneDayFiles onedayfiles = _ContentEntityMap.GetValueFromKeyIndex(i);
            count += onedayfiles._FileItemsDic.GetCount();
        }
        return count;
    }

    int TotalFileCount() {
        int count = 0;
        for(int i = 0; i < _FileMap.GetCount(); ++i) {
            List<RawFile> list = _FileMap.GetValueFromKeyIndex(i);
            count += list.Count;
        }
        return count;
    }

    /// <summary>
    /// Clones the item template, activates it and links it back to this list through
    /// mParentFileList.
    /// </summary>
    public PIFileItemView CreateItem() {
        GameObject f = GameObject.Instantiate(_ItemsTemplate.gameObject);
        f.SetActive(true);
        SetTransformZero(f, _ContentTrans.gameObject);
        PIFileItemView view = f.GetComponent<PIFileItemView>();
        view.mParentFileList = this;
        return view;
    }

    /// <summary>
    /// Replaces _FileMap with the entries of map, taken in its key index order.
    /// </summary>
    private void FillFileMap(HashMap<string, List<RawFile>> map) {
        _FileMap.Clear();
        for(int i = 0; i < map.GetCount(); ++i) {
            string createtime = map.GetKeyFromKeyIndex(i);
            List<RawFile> value = map.GetValueFromKeyIndex(i);
            _FileMap.Add(createtime, value);
        }
    }

    /// <summary>
    /// Destroys the first bar and every day group's views; _FileMap and _CurrentLoadedDay are left
    /// alone, so FillFileView resets those itself.
    /// </summary>
    public void Clear() {
        if(mFirstBar) {
            GameObject.Destroy(mFirstBar);
            mFirstBar = null;
        }
        for(int i = 0; i < _ContentEntityMap.GetCount(); ++i) {
            OneDayFiles oneday = _ContentEntityMap.GetValueFromKeyIndex(i);
            oneday.Clear();
        }
        _ContentEntityMap.Clear();
    }

    /// <summary>
    /// Optional: nothing is created when no prefab is assigned.
    /// </summary>
    void CreateFirstBar() {
        if(mFirstBarPrefab) {
            mFirstBar = GameObject.Instantiate(mFirstBarPrefab);
            mFirstBar.SetActive(true);
            SetTransformZero(mFirstBar, _ContentTrans.gameObject);
        }
    }

    /// <summary>
    /// Rebuilds the list from map. Days are built in order until built views reach the total or
    /// _PageItemCount, but the check runs only after whole CreateOneDay calls, so the first page
    /// can exceed the limit. Example with days of 30, 50 and 40 files: after two days 80 views
    /// exist, the third call builds all 40, giving 120, and the loop stops.
    /// </summary>
    public void FillFileView(HashMap<string, List<RawFile>> map) {
        _CurrentLoadedDay = 0;
        FillFileMap(map);
        Clear();
        CreateFirstBar();
        if(map.GetCount() > 0) {
            _EmptyGo.SetActive(false);
            int current = 0;
            int total = TotalFileCount();
            // Each pass builds the day at _CurrentLoadedDay; the current < total test ends the
            // loop once every file has a view, before the index runs past the last day.
            do {
                string time = _FileMap.GetKeyFromKeyIndex(_CurrentLoadedDay);
                List<RawFile> file = _FileMap.GetValueFromKeyIndex(_CurrentLoadedDay);
                CreateOneDay(time, file, _PageItemCount);
                current = TotalFileItemCount();
            } while(current < total && current < _PageItemCount);
            // Starts the view near the top once the first page is built.
            base.gameObject.GetComponentInChildren<ScrollRect>(true).verticalNormalizedPosition = 0.999f;
        } else {
            _EmptyGo.SetActive(true);
        }
        CheckEmpty();
    }

    //delete
    RawFile DelFileInFileMap(RawFile file) {
        // Removes files matching file's name from every day list and drops days left empty,
        // stepping i back so the day shifted into slot i is not skipped. It is used for files that
        // have no built view, and it returns null in every case.
        for(int i = 0; i < _FileMap.GetCount(); ++i) {
            List<RawFile> filelist = _FileMap.GetValueFromKeyIndex(i);
            bool found = false;
            RawFile f1 = null;
            foreach(RawFile rf in filelist) {
                if(rf.getName() == file.getName()) {
                    found = true;
                    f1 = rf;
                }
            }
            if(found) {
                filelist.Remove(f1);
                if(filelist.Count == 0) {
                    _FileMap.RemoveKey(_FileMap.GetKeyFromKeyIndex(i));
                    --i;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Removes a deleted file from the data and the views. With no built view only _FileMap
    /// changes; otherwise the view is removed from its day group and destroyed, the file leaves its
    /// day list, an emptied day is dropped from _FileMap, and an emptied group loses its header
    /// bar.
    /// </summary>
    public void DeleteUpdateView(RawFile file) {
        mIsSelectedAll = false;
        PIFileItemView v = GetItemView(file.getName());
        if(v == null) {
            DelFileInFileMap(file);
        }
        for(int i = 0; i < _ContentEntityMap.GetCount(); ++i) {
            OneDayFiles oneday = _ContentEntityMap.GetValueFromKeyIndex(i);
            if(oneday != null) {
                string findkey = oneday._FileItemsDic.GetKeyFromValue(v);
                if(findkey != null && findkey != string.Empty) {
                    oneday._FileItemsDic.RemoveValue(v);

                    //remove filemap
                    string day = oneday._CreateTime;
                    List<RawFile> tempfileslist = _FileMap.GetValueFromKey(day);
                    if(tempfileslist != null) {
                        if(tempfileslist.Contains(file)) {
                            tempfileslist.Remove(file);
                            if(tempfileslist.Count == 0) {
                                for(int k = 0; k < _FileMap.GetCount(); ++k) {
                                    // Keeps _CurrentLoadedDay pointing at the same next day after
                                    // an earlier day is removed. Example: days A, B, C with index
                                    // 2 (C next); emptying A drops the index to 1, which is C once
                                    // A is gone.
                                    if(_FileMap.GetKeyFromKeyIndex(k) == day && k < _CurrentLoadedDay) {
                                        --_CurrentLoadedDay;
                                    }
                                }
                                _FileMap.RemoveKey(day);
                            }
                        }

                        GameObject.Destroy(v.gameObject);

                        if(oneday._FileItemsDic.GetCount() == 0) {
                            GameObject.Destroy(oneday._CreateTimeBar);
                            _ContentEntityMap.RemoveValue(oneday);
                        }
                    }
                }
            }
        }
        CheckEmpty();
    }

    /// <summary>
    /// Looks up the key in each day group, then also checks the view's own file name before
    /// returning the first match.
    /// </summary>
    public PIFileItemView GetItemView(string filename) {
        for(int i = 0; i < _ContentEntityMap.GetCount(); ++i) {
            OneDayFiles onedayfiles = _ContentEntityMap.GetValueFromKeyIndex(i);
            PIFileItemView itemview = onedayfiles.GetFileItem(filename);
            if(itemview != null) {
                if(itemview.mFile.getName() == filename) {
                    return itemview;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Toggles selection over built views: if all of them are already selected (also the case when
    /// none are built), all are deselected and mIsSelectedAll stays false; otherwise all are
    /// selected and mIsSelectedAll becomes true.
    /// </summary>
    public void SetFileSelectAll() {
        mIsSelectedAll = false;
        bool b = true;
        for(int i = 0; i < _ContentEntityMap.GetCount(); ++i) {
            OneDayFiles onedayfiles = _ContentEntityMap.GetValueFromKeyIndex(i);
            if(onedayfiles != null) {
                if(onedayfiles._FileItemsDic != null) {
                    for(int j = 0; j < onedayfiles._FileItemsDic.GetCount(); ++j) {
                        PIFileItemView itemview = onedayfiles._FileItemsDic.GetValueFromKeyIndex(j);
                        if(!itemview.IsSelected()) {
                            b = false;
                            // Leaves only the inner loop; the result is already false, and the
                            // outer loop keeps scanning without changing it.
                            break;
                        }
                    }
                }
            }
        }
        if(b) {
            for(int i = 0; i < _ContentEntityMap.GetCount(); ++i) {
                OneDayFiles onedayfiles = _ContentEntityMap.GetValueFromKeyIndex(i);
                if(onedayfiles != null) {
                    if(onedayfiles._FileItemsDic != null) {
                        for(int j = 0; j < onedayfiles._FileItemsDic.GetCount(); ++j) {
                            PIFileItemView itemview = onedayfiles._FileItemsDic.GetValueFromKeyIndex(j);
                            if(itemview != null) {
                                itemview.SetSelected(false);
                            }
                        }
                    }
                }
            }
            mIsSelectedAll = false;
        } else {
            for(int i = 0; i < _ContentEntityMap.GetCount(); ++i) {
                OneDayFiles onedayfiles = _ContentEntityMap.GetValueFromKeyIndex(i);
                if(onedayfiles != null) {
                    if(onedayfiles._FileItemsDic != null) {
                        for(int j = 0; j < onedayfiles._FileItemsDic.GetCount(); ++j) {
                            PIFileItemView itemview = onedayfiles._FileItemsDic.GetValueFromKeyIndex(j);
                            if(itemview != null) {
                                itemview.SetSelected(true);
                            }
                        }
                    }
                }
            }
            mIsSelectedAll = true;
        }
    }

    /// <summary>
    /// In select-all mode, returns every file the local device service lists for loc and type,
    /// including files not yet built as views; otherwise returns the files of selected built views,
    /// and type is not applied.
    /// </summary>
    public List<RawFile> GetSelectFiles(RawFile.LocationFlags loc, RawFile.FileType type = RawFile.FileType.All) {
        List<RawFile> list = new List<RawFile>();
        if(mIsSelectedAll) {
            list = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFiles(loc, type);
        } else {
            for(int i = 0; i < _ContentEntityMap.GetCount(); ++i) {
                OneDayFiles onedayfiles = _ContentEntityMap.GetValueFromKeyIndex(i);
                if(onedayfiles != null) {
                    if(onedayfiles._FileItemsDic != null) {
                        for(int j = 0; j < onedayfiles._FileItemsDic.GetCount(); ++j) {
                            PIFileItemView itemview = onedayfiles._FileItemsDic.GetValueFromKeyIndex(j);
                            if(itemview.IsSelected()) {
                                list.Add(itemview.mFile);
                            }
                        }
                    }
                }
            }

        }
        return list;
    }

    protected override void Awake() {
        base.Awake();
    }

    /// <summary>
    /// Builds the next page from the day at _CurrentLoadedDay, which may be the rest of a day cut
    /// short; does nothing once every day is done.
    /// </summary>
    void OnScrollBottom() {
        if(_CurrentLoadedDay < _FileMap.GetCount()) {
            string time = _FileMap.GetKeyFromKeyIndex(_CurrentLoadedDay);
            List<RawFile> file = _FileMap.GetValueFromKeyIndex(_CurrentLoadedDay);
            CreateOneDay(time, file, _PageItemCount);
        }

    }

    /// <summary>
    /// Hooks paging to the scroll component's bottom event and refreshes the empty state on each
    /// enable.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        gameObject.GetComponent<ScrollRectEx>().onScrollBottom.AddListener(OnScrollBottom);
        CheckEmpty();
    }

    protected override void OnDisable() {
        base.OnDisable();
        // Removes every listener on the event, not only OnScrollBottom.
        gameObject.GetComponent<ScrollRectEx>().onScrollBottom.RemoveAllListeners();
    }

}
