using UnityEngine;

namespace CoreFramework
{
    public class UIView : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void OnEnable() { }

        protected virtual void Start() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDestroy() { }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        // The controller T on this object or a parent (also while they are inactive, as in
        // OnDisable), else the first one in the scene.
        public T ControllerInstance<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T controller = t.GetComponent<T>();
                if (controller != null)
                {
                    return controller;
                }
            }
            return FindObjectOfType<T>();
        }

        // Puts child under parent with a zero local position and rotation and a unit scale.
        protected void SetTransformZero(GameObject child, GameObject parent)
        {
            Transform t = child.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }
    }

    public class UIViewSingleton<T> : UIView where T : UIView
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _instance = this as T;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }

    public class Controller : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void OnEnable() { }

        protected virtual void Start() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDestroy() { }

        // The view T on this object or a child (inactive ones included), else the first one in the scene.
        public T ViewInstance<T>() where T : Component
        {
            T view = GetComponentInChildren<T>(true);
            if (view == null)
            {
                view = FindObjectOfType<T>();
            }
            return view;
        }
    }
}
