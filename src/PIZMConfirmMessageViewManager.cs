/*
 * Keeps at most one PIZMConfirmMessageView on screen. Show creates a popup under this object when
 * none is current, and otherwise queues the arguments as a ShowData. Close destroys the current
 * popup and clears _CurrentShowData, after which Update shows the next queued entry on a later
 * frame. SetTitle forwards progress updates to whichever popup is current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PIZMConfirmMessageViewManager : MonoSingleton<PIZMConfirmMessageViewManager>
{
    public GameObject _Prefab;
    public GameObject _obj;
    PIZMConfirmMessageView _CurrentInstance;
    ShowData _CurrentShowData;

    Queue<ShowData> _Queue = new Queue<ShowData>();
    void Update()
    {
        // At most one entry is dequeued per frame, and only when nothing is showing. A queued
        // popup starts with its slider at 0, and SetTitle can update it afterwards.
        if (_Queue.Count > 0 && _CurrentShowData == null)
        {
            var data = _Queue.Dequeue();
            Showsecond(data._title, data._zmword, data._zmstr, data._desc, data._sliBool, 0, data._ok, data._cancel, data._timeout);
        }
    }

    // 显示通知专用弹窗

    PIZMConfirmMessageView CreateView()
    {
        // Created as a child of this manager with unit scale and zero local position, so it takes
        // the manager's placement.
        GameObject obj = Instantiate(_Prefab);
        obj.transform.SetParent(this.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        return obj.GetComponent<PIZMConfirmMessageView>();
    }
    // 显示确认上传文件专用弹窗
    PIZMConfirmMessageView CreateCounter(bool needcreate = true)
    {
        return null;
    }
    // 显示确认上传文件专用弹窗


    PIZMConfirmMessageView CreateViewWithDesc(bool needcreate = true)
    {
        return null;
    }


    /// <summary>
    /// 显示弹窗
    /// </summary>
    /// <param name="title"> 标题 </param>
    /// <param name="zmword"> 旋转 </param>
    /// <param name="zmstr">图片上传成功数量 </param> 
    /// <param name="des">文字信息</param>
    /// <param name="sliBool">进度条是否显示</param>
    /// <param name="sliderValue">进度值</param>
    /// <param name="ok">确认要做的事情</param>
    /// <param name="cancel">取消要做的事情</param>
    /// <param name="timeout">计时</param>
    public void Show(string title, string zmword, string zmstr, string des,bool sliBool,int sliderValue, PIZMConfirmMessageView.OK ok = null, PIZMConfirmMessageView.OK cancel = null, float timeout = -1)
    {
        Showsecond(title, zmword ,zmstr, des, sliBool, sliderValue, ok, cancel, timeout);
    }
    void Showsecond(string title, string zmword , string zmstr, string desc, bool sliBool, int sliderValue, PIZMConfirmMessageView.OK ok = null, PIZMConfirmMessageView.OK cancel = null, float timeout = -1)
    {
        // The timeout is stored with the data so a queued popup keeps its auto-close time.
        ShowData data = new ShowData(title, zmword ,zmstr, desc, sliBool, sliderValue, ok, cancel, timeout);

        // _CurrentShowData, not _CurrentInstance, marks a popup as showing, so a call made while
        // one is open waits in the queue.
        if (_CurrentShowData != null)
        {
            _Queue.Enqueue(data);
        }
        else
        {
            _CurrentShowData = data;

            _CurrentInstance = CreateView();
            if (_CurrentInstance)
                _CurrentInstance.Show(title, zmword ,zmstr, desc, sliBool, sliderValue, ok, cancel, timeout);
        }
    }
    /// <summary>
    /// 旋转传值
    /// </summary>
    public void SetTitle(string zmword, string zmstr, string des, float sliderValue)
    {
        // Does nothing when no popup is current.
        if (_CurrentInstance) _CurrentInstance.ZMSetTitle(zmword, zmstr, des, sliderValue);
    }
    public void Close()
    {
        if (_CurrentInstance)
        {
            _CurrentInstance.Close();
            // Clearing this is what lets Update show the next queued popup.
            _CurrentShowData = null;
        }
    }

    /// <summary>
    /// Holds one Show call's arguments in the queue until it is that call's turn.
    /// </summary>
    public class ShowData
    {
        public string _title;
        public string _zmword;
        public string _zmstr;
        public string _desc;
        public bool _sliBool;
        /// <summary>
        /// Held as a float, though Show takes the slider value as an int.
        /// </summary>
        public float _sliderValue;
        public PIZMConfirmMessageView.OK _ok;
        public PIZMConfirmMessageView.OK _cancel;
        public float _timeout;

        public ShowData(string title, string zmword, string zmstr, string desc, bool sliBool, float sliderValue, PIZMConfirmMessageView.OK ok = null, PIZMConfirmMessageView.OK cancel = null, float timeout = -1)
        {
            _title = title;
            _zmword = zmword;
            _zmstr = zmstr;
            _desc = desc;
            _sliBool = sliBool;
            _sliderValue = sliderValue;
            _ok = ok;
            _cancel = cancel;
            _timeout = timeout;
        }
    }
}
