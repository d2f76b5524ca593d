/*
 * Queues confirm-message requests and shows at most one at a time, creating or reusing one view
 * per ENUM_CONFIRM_MESSAGE_VIEW value. Each public entry point calls the private Show. That method
 * queues the request when another one is current; otherwise it records the request as current,
 * starts the blur and hands it to a view built from one of three prefabs. A view ends its display
 * by calling Remove, which clears the current request, stops the blur and forgets the view. Update
 * then dequeues the next request on a later frame, and nothing is dequeued while a current request
 * remains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PIConfirmMessageViewManager : MonoSingleton<PIConfirmMessageViewManager>
{
	public enum ENUM_CONFIRM_MESSAGE_VIEW
	{
		ECMV_NONE = 0,
		ECMV_CAPTURE = 1,
		ECMV_RECORD = 2,
		ECMV_RECORDING_NAV = 3,
		ECMV_UNAUTHORIZED = 4,
        ECMV_WAITINGLOCK = 5,
        ECMV_SERVERVERSIONCHECK = 6,
        ECMV_DESCRIPTION = 7,
        ECMV_WITHTOGGLE = 8,
        ECMV_APPQUIT = 9,
    }

	public enum ENUM_SWITCH_PREFAB
	{
		ONE = 0,
		TWO = 1,
	}

	/// <summary>
	/// Prefab for ENUM_SWITCH_PREFAB.ONE views; _Counter is used for TWO and _DescriptionPrefab for
	/// ECMV_DESCRIPTION.
	/// </summary>
	public GameObject _Prefab;
	public GameObject _Counter;
    public GameObject _DescriptionPrefab;

    [HideInInspector]
    public PIBlurCamera _BlurEffect;

    /// <summary>
    /// One pending request holding the arguments of the private Show, so a queued request can be
    /// replayed unchanged.
    /// </summary>
    public class ShowData
	{
		public string _str;
        public string _desc;
        public string _tip;
        public PIConfirmMessageView.OK _ok;
		public PIConfirmMessageView.OK _cancel;
        public PIConfirmMessageView.TG _tg;
        public float _timeout;
		public ENUM_CONFIRM_MESSAGE_VIEW _type;
		public ENUM_SWITCH_PREFAB _typeP;

        public ShowData(string str, string desc, string tip, PIConfirmMessageView.OK ok = null, PIConfirmMessageView.OK cancel = null, PIConfirmMessageView.TG tg = null, float timeout = -1.0f, ENUM_CONFIRM_MESSAGE_VIEW type = ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, ENUM_SWITCH_PREFAB typeP = ENUM_SWITCH_PREFAB.ONE)
		{
			_str = str;
            _desc = desc;
            _tip = tip;
            _ok = ok;
			_cancel = cancel;
            _tg = tg;
            _timeout = timeout;
			_type = type;
			_typeP = typeP;
		}
	}

	/// <summary>
	/// Non-null from the moment a request is shown until Remove runs; it is the only gate that
	/// keeps a second view from opening.
	/// </summary>
	private ShowData _CurrentShowData = null;
	Queue<ShowData> _Queue = new Queue<ShowData> ();

	/// <summary>
	/// One live view per type. All three creation methods share this map, so a counter and a normal
	/// view of the same type reuse each other's entry.
	/// </summary>
	private Dictionary<ENUM_CONFIRM_MESSAGE_VIEW, PIConfirmMessageView> _InstanceViewDic = new Dictionary<ENUM_CONFIRM_MESSAGE_VIEW, PIConfirmMessageView> ();

	void Update()
	{
		// At most one request leaves the queue per frame, and only after Remove has cleared the
		// current one. Example: while B is shown, A is queued; B's OK calls Remove, and the next
		// Update replays A, which becomes current.
		if (_Queue.Count > 0 && _CurrentShowData == null) {
			ShowData d = _Queue.Dequeue();
			if (d != null) {
				Show(d._str, d._desc, d._tip, d._ok, d._cancel, d._tg, d._timeout, d._type, d._typeP);
			}
		}
	}

	/// <summary>
	/// Returns the cached view for the type. Otherwise, when needcreate is true, it instantiates
	/// _Prefab under this object and stretches its RectTransform to fill it (anchors 0 to 1, zero
	/// offsets). With needcreate false it returns null for a missing type.
	/// </summary>
	PIConfirmMessageView GetView(ENUM_CONFIRM_MESSAGE_VIEW type, bool needcreate = true)
	{
		if (_InstanceViewDic.ContainsKey(type)) {
			return _InstanceViewDic[type];
		}

		if (needcreate) {
			GameObject go = UnityEngine.Object.Instantiate (_Prefab);
			go.transform.SetParent (transform);
			go.transform.localScale = new Vector3 (1, 1, 1);
			go.transform.localPosition = Vector3.zero;

			PIConfirmMessageView c = go.GetComponent<PIConfirmMessageView> ();
			c.gameObject.GetComponent<RectTransform> ().anchorMax = Vector2.one;
			c.gameObject.GetComponent<RectTransform> ().anchorMin = Vector2.zero;
			c.gameObject.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
			c.gameObject.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
			
			c.mType = type;

			_InstanceViewDic.Add (type, c);
			
			return c;
		}

		return null;
	}

	/// <summary>
	/// Same as GetView but instantiates _Counter.
	/// </summary>
	PIConfirmMessageView CreateCounter(ENUM_CONFIRM_MESSAGE_VIEW type, bool needcreate = true)
	{
		if (_InstanceViewDic.ContainsKey(type)) {
			return _InstanceViewDic[type];
		}
		
		if (needcreate) {
			GameObject go = UnityEngine.Object.Instantiate (_Counter);
			go.transform.SetParent (transform);
			go.transform.localScale = new Vector3 (1, 1, 1);
			go.transform.localPosition = Vector3.zero;
			
			PIConfirmMessageView c = go.GetComponent<PIConfirmMessageView> ();
			c.gameObject.GetComponent<RectTransform> ().anchorMax = Vector2.one;
			c.gameObject.GetComponent<RectTransform> ().anchorMin = Vector2.zero;
			c.gameObject.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
			c.gameObject.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
			
			c.mType = type;
			
			_InstanceViewDic.Add (type, c);
			
			return c;
		}
		
		return null;
	}

    /// <summary>
    /// Unlike the other two, this checks the cache only when needcreate is true. The
    /// DescriptionConfirmMessageView component is stored in the PIConfirmMessageView map, so that
    /// class must derive from PIConfirmMessageView.
    /// </summary>
    PIConfirmMessageView CreateViewWithDesc(ENUM_CONFIRM_MESSAGE_VIEW type, bool needcreate = true)
    {
        if (needcreate) {
            if (_InstanceViewDic.ContainsKey(type)) {
                return _InstanceViewDic[type];
            }

            // 實體化物件
            GameObject go = UnityEngine.Object.Instantiate(_DescriptionPrefab);
            go.transform.SetParent(transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = Vector3.zero;
            // 填寫轉換PIConfirmMessageView型態所需資訊
            DescriptionConfirmMessageView c = go.GetComponent<DescriptionConfirmMessageView>();
            c.gameObject.GetComponent<RectTransform>().anchorMax = Vector2.one;
            c.gameObject.GetComponent<RectTransform>().anchorMin = Vector2.zero;
            c.gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            c.gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            c.mType = type;

            // 放入Dictionary進行管理
            _InstanceViewDic.Add(type, c);
            return _InstanceViewDic[type];
        } else {
            return null;
        }
    }

    public void Show(string str, PIConfirmMessageView.OK okCallback = null, PIConfirmMessageView.OK cancelCallback = null, float time = -1.0f, ENUM_CONFIRM_MESSAGE_VIEW type = ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, ENUM_SWITCH_PREFAB switchPrefab = ENUM_SWITCH_PREFAB.ONE)
	{
		Show (str, string.Empty, string.Empty, okCallback, cancelCallback, null, time, type, switchPrefab);
	}
    
    void Show(string str, string desc, string tip, PIConfirmMessageView.OK ok = null, PIConfirmMessageView.OK cancel = null, PIConfirmMessageView.TG tg = null, float timeout = -1.0f, ENUM_CONFIRM_MESSAGE_VIEW type = ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, ENUM_SWITCH_PREFAB typeP = ENUM_SWITCH_PREFAB.ONE)
    {
        ShowData showData = new ShowData(str, desc, tip, ok, cancel, tg, timeout, type, typeP);

        if (_CurrentShowData != null) {
            _Queue.Enqueue(showData);
            return;
        }

        _CurrentShowData = showData; // 確定能Show CMV的時候放入目前Process的CMV Data

        // The blur starts for each shown request and Remove stops it; a missing _BlurEffect just
        // skips both.
        if (_BlurEffect) {
            _BlurEffect.StartBlur();
        }

        // 判斷要留著PIConfirmMessageView或是建立擁有描述部分的 PIConfirmMessageView
        if (typeP == ENUM_SWITCH_PREFAB.ONE) {
            // ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WITHTOGGLE讓使用者透過Toggle，保持單純在做一件事，不讓畫面不斷的疊加CMV窗
            // 先以type判斷要做哪個事情，再匹配功能，而不是匹配功能自動生成View以防未來需求變化
            if (type == ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WITHTOGGLE) {
                PIConfirmMessageView c = GetView(type);
                c.ShowWithToggle(str, ok, tip, tg);
            } else if (type == ENUM_CONFIRM_MESSAGE_VIEW.ECMV_DESCRIPTION) {
                DescriptionConfirmMessageView c = (DescriptionConfirmMessageView)CreateViewWithDesc(ENUM_CONFIRM_MESSAGE_VIEW.ECMV_DESCRIPTION, true);
                c.ShowWithDescription(str, desc, ok, cancel);
            } else {
                PIConfirmMessageView c = GetView(type);
                c.Show(str, ok, cancel, timeout);
            }
        } else {
            // ENUM_SWITCH_PREFAB.TWO always uses the counter prefab whatever the type, with the
            // same callback dispatch as a plain view.
            PIConfirmMessageView c = CreateCounter(type);
            c.Show(str, ok, cancel, timeout);
        }
    }

	public void ShowLocalizedText (string key, PIConfirmMessageView.OK ok = null, PIConfirmMessageView.OK cancel = null, float timeout = -1.0f, ENUM_CONFIRM_MESSAGE_VIEW type = ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, ENUM_SWITCH_PREFAB typeP = ENUM_SWITCH_PREFAB.ONE)
	{
		Debug.LogFormat("confirmDialog.Show() type:{0} time:{1}", type, Time.time);
		
		string value = Singleton<LocalizationConfig>.Instance.GetStringByName (key);

		Show (value, string.Empty, string.Empty, ok, cancel, null, timeout, type, typeP);
    }

    public void ShowWithToggle(string title, PIConfirmMessageView.OK ok, string tip, PIConfirmMessageView.TG tg)
    {
        // Toggle requests never get a cancel callback or timeout, so they end only through OK or
        // Escape.
        Show(title, string.Empty, tip, ok, null, tg, -1.0f, ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WITHTOGGLE);
    }

    public void ShowWithDescription(string title, string desc, PIConfirmMessageView.OK ok = null, PIConfirmMessageView.OK cancel = null)
    {
        Show(title, desc, string.Empty, ok, cancel, null, -1.0f, ENUM_CONFIRM_MESSAGE_VIEW.ECMV_DESCRIPTION);
    }

    public void SetTitle(string title, ENUM_CONFIRM_MESSAGE_VIEW type = ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE)
	{
		// With the default needcreate, a missing view for this type is instantiated just to
		// receive the title.
		PIConfirmMessageView c = GetView (type);

		if (c) {
			c.SetTitle (title);
		}
	}
	
	public void Close(ENUM_CONFIRM_MESSAGE_VIEW type = ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE)
	{
		// needcreate is false so that closing a type with no live view does nothing instead of
		// creating one.
		PIConfirmMessageView c = GetView (type, false);
		
		if (c) {
			c.Close();
			Remove(c);
		}
	}

	public void Remove(PIConfirmMessageView inst)
	{
		// Clears the gate whichever view calls in; each shown request must end with this call or
		// the queue stalls.
		_CurrentShowData = null;

        if (_BlurEffect) {
            _BlurEffect.StopBlur();
        }

        if (_InstanceViewDic.ContainsKey(inst.mType)) {
			_InstanceViewDic.Remove(inst.mType);
		}
	}
}
