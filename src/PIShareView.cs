/*
 * Shows the share panel for a chosen set of platforms. SetAvailablePlatforms hides every platform
 * button, re-shows the requested ones and attaches click handlers only to buttons that are now
 * active. The platform handlers pass their Platform to PIShareManager.PlatformClick, and the
 * gallery handler calls SaveGallery. OnEnable raises the manager's mask and hooks the cancel
 * button; OnDisable lowers the mask and removes the handlers. Escape or cancel closes the panel
 * through the manager.
 */
using System.Collections.Generic;
using CoreFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
   
public class PIShareView : UIView
{
    public Button wxBtn;
    public Button wxCircleBtn;
    public Button qqBtn;
    public Button qzoneBtn;
    public Button fbBtn;
    public Button ytbBtn;
	public Button galleryBtn;
    public Button cancelBtn;

    private Dictionary<Platform, GameObject> _platformToGo;
	
    /// <summary>
    /// Built on first access from the button fields, so all seven must be assigned by then. Any
    /// Platform passed to SetAvailablePlatforms that is missing here throws KeyNotFoundException
    /// from the indexer.
    /// </summary>
    private Dictionary<Platform, GameObject> platformToGo
    {
        get
        {
            if(_platformToGo==null)
            {
                _platformToGo=new Dictionary<Platform, GameObject>()
                {
                    {Platform.WEIXIN, wxBtn.gameObject},
                    {Platform.WEIXIN_CIRCLE,wxCircleBtn.gameObject},
                    {Platform.QQ, qqBtn.gameObject},
                    {Platform.QZONE,qzoneBtn.gameObject},
                    {Platform.FACEBOOK,fbBtn.gameObject},
                    {Platform.YOUTUBE,ytbBtn.gameObject},
					{Platform.GALLERY,galleryBtn.gameObject}
                };
            }
            return _platformToGo;
        }
    }

    protected override void OnEnable()
    {
        Debug.Log("shareView OnEnable");
        MonoSingleton<PIShareManager>.Instance.maskObj.SetActive(true);
        cancelBtn.onClick.AddListener(OnCancelClick);
    }

    protected override void OnDisable()
    {
        Debug.Log("shareView OnDisable");
        MonoSingleton<PIShareManager>.Instance.maskObj.SetActive(false);
        
        // Each platform listener is removed only while its button is active in the hierarchy,
        // mirroring how SetAvailablePlatforms added it; the gallery listener is removed without
        // that check.
        if (wxBtn != null)
        {
            if (wxBtn.gameObject.activeInHierarchy)
            {
                wxBtn.onClick.RemoveListener(OnWXClick);
                
            }
           
        }
        if (wxCircleBtn != null)
        {
            if (wxCircleBtn.gameObject.activeInHierarchy)
            {
                wxCircleBtn.onClick.RemoveListener(OnWXCircleClick);
            }
        } 
        if (qqBtn != null)
        {
            if (qqBtn.gameObject.activeInHierarchy)
            {
                qqBtn.onClick.RemoveListener(OnQQClick);
            }
            
        }
        if (qzoneBtn != null)
        {
            if (qzoneBtn.gameObject.activeInHierarchy)
            {
                qzoneBtn.onClick.RemoveListener(OnQZoneClick);
            }
            
        }
        if (fbBtn != null)
        {
            if (fbBtn.gameObject.activeInHierarchy)
            {
                fbBtn.onClick.RemoveListener(OnFBClick);
            }
           
        }
        if (ytbBtn != null)
        {
            if (ytbBtn.gameObject.activeInHierarchy)
            {
                ytbBtn.onClick.RemoveListener(OnYTBClick);
            }
            
        }
	    if (galleryBtn!=null)
	    {
		    galleryBtn.onClick.RemoveListener(OnSaveGallery);
	    }
		cancelBtn.onClick.RemoveListener(OnCancelClick);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Example: passing WEIXIN and QQ leaves only those two buttons active, so only OnWXClick and
    /// OnQQClick are attached. Empty args hides every platform button and attaches none. Listeners
    /// attach only if the view itself is active at call time, because activeInHierarchy is false
    /// under an inactive parent.
    /// </summary>
    public void SetAvailablePlatforms(params Platform[] args)
    {
        Debug.LogFormat("ShareView SetAvailablePlatforms");
        foreach (var item in platformToGo)
        {
            item.Value.SetActive(false);
        }
        foreach (var platform in args)
        {
            platformToGo[platform].SetActive(true);
            // The child named Text, where present, shows the platform label only when
            // PIShareManager.showPlatformName is set.
            var tf = platformToGo[platform].transform.Find("Text");
            if (tf)
            {
                tf.gameObject.SetActive(MonoSingleton<PIShareManager>.Instance.showPlatformName);
            }
            
        }
        if (wxBtn != null)
        {
            if (wxBtn.gameObject.activeInHierarchy)
            {
                wxBtn.onClick.AddListener(OnWXClick);
            }
        }
        if (wxCircleBtn != null)
        {
            if (wxCircleBtn.gameObject.activeInHierarchy)
            {
                wxCircleBtn.onClick.AddListener(OnWXCircleClick);
            }
        }
        if (qqBtn != null)
        {
            if (qqBtn.gameObject.activeInHierarchy)
            {
                qqBtn.onClick.AddListener(OnQQClick);
            }
            
        }
        if (qzoneBtn != null)
        {
            if (qzoneBtn.gameObject.activeInHierarchy)
            {
                qzoneBtn.onClick.AddListener(OnQZoneClick);
            }
            
        }
        if (fbBtn != null)
        {
            if (fbBtn.gameObject.activeInHierarchy)
            {
                fbBtn.onClick.AddListener(OnFBClick);
            }
           
        }
        if (ytbBtn != null)
        {
            if (ytbBtn.gameObject.activeInHierarchy)
            {
                ytbBtn.onClick.AddListener(OnYTBClick);
            }
            
        }
		if (galleryBtn!=null && galleryBtn.gameObject.activeInHierarchy)
		{
			galleryBtn.onClick.AddListener(OnSaveGallery);
		}
    }

    private void FixedUpdate()
    {
        // Closes through the PIShareManager component on the parent object, not through the
        // singleton instance.
        if (Input.GetKeyDown (KeyCode.Escape)  && isActiveAndEnabled)
        {
            transform.parent.GetComponent<PIShareManager>().Close();
        }
    }

    void OnSaveGallery()
    {
		MonoSingleton<PIShareManager>.Instance.SaveGallery();
    }
    void OnWXClick()
    {
        MonoSingleton<PIShareManager>.Instance.PlatformClick(Platform.WEIXIN);
    }
    void OnWXCircleClick()
    {
        MonoSingleton<PIShareManager>.Instance.PlatformClick(Platform.WEIXIN_CIRCLE);
    }

    void OnQQClick()
    {
        MonoSingleton<PIShareManager>.Instance.PlatformClick(Platform.QQ);
    }
    void OnQZoneClick()
    {
        MonoSingleton<PIShareManager>.Instance.PlatformClick(Platform.QZONE);
    }
    void OnFBClick()
    {
        MonoSingleton<PIShareManager>.Instance.PlatformClick(Platform.FACEBOOK);
    }
    void OnYTBClick()
    {
        MonoSingleton<PIShareManager>.Instance.PlatformClick(Platform.YOUTUBE);
    }

    /// <summary>
    /// Cancel also clears the manager's LockScreen flag after closing the panel.
    /// </summary>
    public void OnCancelClick()
    {
        MonoSingleton<PIShareManager>.Instance.Close();
        MonoSingleton<PIShareManager>.Instance.LockScreen = false;
    }



}
