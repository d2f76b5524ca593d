/*
 * Keeps a camera's blur image effect off until StartBlur turns it on, adding a Blur component to a
 * camera object that lacks one. It registers itself with the confirm-message and share managers so
 * that they can switch the blur on and off.
 */
using UnityEngine;

public class PIBlurCamera : MonoBehaviour {

    private UnityStandardAssets.ImageEffects.Blur _Blur;
	private Animator _Ani;
    void Start()
    {
        Camera cam = gameObject.GetComponent<Camera>();
        _Blur = gameObject.GetComponent<UnityStandardAssets.ImageEffects.Blur>();
		_Ani = gameObject.GetComponent<Animator>();
        if (cam != null && _Blur == null)
        {
            _Blur = cam.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Blur>();

        }
		// The Animator and the blur both start disabled; StartBlur and StopBlur toggle only the
		// Blur component.
		_Ani.enabled = false;
        _Blur.enabled = false;

		MonoSingleton<PIConfirmMessageViewManager>.Instance._BlurEffect = this;
        MonoSingleton<PIShareManager>.Instance.blurEffect = this;
    }

    public void StartBlur()
    {
        _Blur.enabled = true;
    }

    public void StopBlur()
    {
        _Blur.enabled = false;
    }
}
