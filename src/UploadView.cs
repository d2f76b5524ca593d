using UnityEngine;

public enum UploadRet
{
    success,
    fail,
    canceled,
}

/// <summary>
/// The panel shown while a file is uploaded in sections: CreatView puts one copy of the prefab
/// under this object, Close removes it.
/// </summary>
public class UploadView : MonoSingleton<UploadView>
{
    public GameObject _UploadPre;
    [HideInInspector]
    public GameObject _UploadPreInstance;

    public void CreatView()
    {
        if (_UploadPreInstance == null)
        {
            _UploadPreInstance = Instantiate(_UploadPre, transform);
        }
        _UploadPreInstance.SetActive(true);
    }

    public void Close()
    {
        if (_UploadPreInstance != null)
        {
            Destroy(_UploadPreInstance);
            _UploadPreInstance = null;
        }
    }
}
