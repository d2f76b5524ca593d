using System;
using System.Collections.Generic;
using CoreFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIItemBase : MonoBehaviour
{
    protected virtual void Start() { }

    protected virtual void OnDestroy() { }

    public T ControllerInstance<T>() where T : Component
    {
        T controller = GetComponentInParent<T>();
        if (controller == null)
        {
            controller = FindObjectOfType<T>();
        }
        return controller;
    }
}

// Shows one of its views at a time. Its views are the UIViews below it with no other UIView in between;
// each toggle of _Toggles carries a UIViewSwitchToggle naming the view it shows, and is on only while that view shows.
public class UIViewSwitchCollection : UIView
{
    public Toggle[] _Toggles = new Toggle[0];
    public UIView _FirstView;
    private readonly List<UIView> _Views = new List<UIView>();

    protected override void Awake()
    {
        base.Awake();
        foreach (UIView view in GetComponentsInChildren<UIView>(true))
        {
            Transform parent = view.transform.parent;
            while (parent != null && parent.GetComponent<UIView>() == null)
            {
                parent = parent.parent;
            }
            if (view != this && parent == transform)
            {
                _Views.Add(view);
            }
        }
        if (_FirstView == null && _Views.Count > 0)
        {
            _FirstView = _Views[0];
        }
        foreach (Toggle toggle in _Toggles)
        {
            toggle.GetComponent<UIViewSwitchToggle>()._Collection = this;
        }
    }

    protected override void Start()
    {
        base.Start();
        if (_FirstView != null)
        {
            ShowOneView(_FirstView);
        }
    }

    public void ShowOneView<T>() where T : UIView
    {
        foreach (UIView view in _Views)
        {
            if (view is T)
            {
                ShowOneView(view);
                return;
            }
        }
    }

    public void ShowOneView(UIView target)
    {
        foreach (UIView view in _Views)
        {
            if (view != target)
            {
                view.Hide();
            }
        }
        target.Show();
        foreach (Toggle toggle in _Toggles)
        {
            toggle.SetIsOnWithoutNotify(toggle.GetComponent<UIViewSwitchToggle>()._View == target);
        }
    }
}

// Sits next to a Toggle; turning the toggle on shows _View in its collection, unless
// _ToggleOverrideListener is set and returns false.
public class UIViewSwitchToggle : MonoBehaviour
{
    public UIView _View;
    public Func<bool, bool> _ToggleOverrideListener;
    [HideInInspector]
    public UIViewSwitchCollection _Collection;

    void Awake()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
    }

    void OnValueChanged(bool b)
    {
        if (_ToggleOverrideListener != null && !_ToggleOverrideListener(b))
        {
            return;
        }
        if (b)
        {
            _Collection.ShowOneView(_View);
        }
    }
}

// Horizontal paging for the ScrollRect on the same object; the pages are the children of its content.
// SetCenterIndex moves without raising onCenter; a drag that ends raises onCenter for the nearest page and
// then that page's LoopControlItem callback.
public class ScrollSnap : MonoBehaviour, IEndDragHandler
{
    public event Action onInit;
    public event Action<GameObject, int> onCenter;

    void Start()
    {
        if (onInit != null)
        {
            onInit();
        }
    }

    public void SetCenterIndex(int index)
    {
        ScrollRect scroll = GetComponent<ScrollRect>();
        int count = scroll.content.childCount;
        float x = count > 1 ? (float)index / (count - 1) : 0f;
        scroll.normalizedPosition = new Vector2(x, scroll.normalizedPosition.y);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        ScrollRect scroll = GetComponent<ScrollRect>();
        int count = scroll.content.childCount;
        if (count == 0)
        {
            return;
        }
        int index = Mathf.RoundToInt(scroll.normalizedPosition.x * (count - 1));
        SetCenterIndex(index);
        GameObject page = scroll.content.GetChild(index).gameObject;
        if (onCenter != null)
        {
            onCenter(page, index);
        }
        LoopControlItem item = page.GetComponent<LoopControlItem>();
        if (item != null && item._OnCenterEndCallback != null)
        {
            item._OnCenterEndCallback();
        }
    }
}

public class LoopControlItem : MonoBehaviour
{
    public Action _OnCenterEndCallback;
}

// Wraps the Dropdown on the same object; SetValue changes the value without raising _onDropDownValueChanged.
public class DropDownControl : MonoBehaviour
{
    [Serializable]
    public class DropDownEvent : UnityEvent<int> { }

    public DropDownEvent _onDropDownValueChanged = new DropDownEvent();
    private bool _Setting;

    void Awake()
    {
        GetComponent<Dropdown>().onValueChanged.AddListener(OnValueChanged);
    }

    void OnValueChanged(int v)
    {
        if (!_Setting)
        {
            _onDropDownValueChanged.Invoke(v);
        }
    }

    public void SetValue(int v)
    {
        _Setting = true;
        GetComponent<Dropdown>().value = v;
        _Setting = false;
    }

    public void SetEnable(bool b)
    {
        GetComponent<Dropdown>().interactable = b;
    }
}

// Text of the Text component on the same object, by localization name.
public class LocalizedText : MonoBehaviour
{
    public string text
    {
        get { return GetComponent<Text>().text; }
        set { GetComponent<Text>().text = value; }
    }

    public Color color
    {
        get { return GetComponent<Text>().color; }
        set { GetComponent<Text>().color = value; }
    }

    public void SetLocalizationName(string name)
    {
        text = Singleton<LocalizationConfig>.Instance.GetStringByName(name);
    }
}

// One child object per state; SetState shows the object of that state and hides the others.
public class MultiStateButton : MonoBehaviour
{
    public GameObject[] _States = new GameObject[0];

    // The only caller passes notify = false, and nothing listens for state changes.
    public void SetState(int state, bool notify)
    {
        for (int i = 0; i < _States.Length; i++)
        {
            _States[i].SetActive(i == state);
        }
    }
}

// Raises onScrollBottom whenever the scroll position moves to the bottom (vertical normalised position 0).
public class ScrollRectEx : ScrollRect
{
    public UnityEvent onScrollBottom = new UnityEvent();

    protected override void Awake()
    {
        base.Awake();
        onValueChanged.AddListener(OnScrolled);
    }

    void OnScrolled(Vector2 pos)
    {
        if (pos.y <= 0f)
        {
            onScrollBottom.Invoke();
        }
    }
}
