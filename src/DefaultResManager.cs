/*
 * Holds shared default assets, a file icon texture and a capture sound, on a singleton component,
 * and plays that sound through the AudioSource found on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


using System.Security.Cryptography;
using DG.Tweening;

using UnityLiveStream;

public class DefaultResManager : MonoSingleton<DefaultResManager> {
	
		//所有的默认资源都放在这里，比如：
		//默认图标
		//转场音效等
		public Texture2D	_DefaultFileIcon;

		public AudioClip		_CaptureSound;

		AudioSource 			_AudioSrc;

		void Start()
		{
            _AudioSrc = gameObject.GetComponent<AudioSource>();
		}

		public void PlayCaptureSound()
		{
			// Start fetches the AudioSource, so this does nothing if there is none or if Start has
			// not run yet.
			if(_AudioSrc)
				_AudioSrc.PlayOneShot(_CaptureSound);
		}

}
