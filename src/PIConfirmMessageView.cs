/*
 * Shows one modal confirm message and then destroys itself. The message can have an OK button, a
 * cancel button, a progress animation and a checkbox. The public Show picks one of several private
 * layouts based on which callbacks are given, and the chosen callbacks are kept in fields until a
 * button press runs them. Button and toggle listeners exist only while the object is enabled. Each
 * button press, Escape and the timeout path calls Close and then
 * PIConfirmMessageViewManager.Remove, so the manager can show its next queued message.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PIConfirmMessageView : MonoBehaviour {

	public delegate void OK();
	public delegate void TG(bool b);

	[HideInInspector]
	public PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW mType;

	public Text mTitle;
	public Text mToggleTip;

	public Button mButton;
	public Button mButtonCancel;

	public GameObject mAniImage;

	protected OK mOK;
	protected OK mCancel;
	protected TG mTG;
	
	public Toggle mToggle;

	private CrudeElapsedTimer timer = new CrudeElapsedTimer(1.0f);

	void Awake()
	{
		mToggle.gameObject.SetActive (false);
		mButton.gameObject.SetActive (false);
		mButtonCancel.gameObject.SetActive (false);
	}

	void OnEnable()
	{
		mButton.onClick.AddListener (OnClickOK);
		mButtonCancel.onClick.AddListener (OnClickCancel);
		mToggle.onValueChanged.AddListener (OnToggle);
	}

	void OnDisable()
	{
		mButton.onClick.RemoveAllListeners ();
		mButtonCancel.onClick.RemoveAllListeners ();
		mToggle.onValueChanged.RemoveAllListeners ();
	}

	/// <summary>
	/// Escape counts as cancel only once the timer, built with 1.0f, reports a TimeOutCount above
	/// zero, and it fires on every frame the key is held.
	/// </summary>
	void Update(){
		if (timer != null) {
			timer.Advance (Time.deltaTime);
			if (timer.TimeOutCount > 0 && Input.GetKey (KeyCode.Escape))
				OnClickCancel ();
		}
	}

	protected void HideAll()
	{
		mButton.gameObject.SetActive (false);
		mButtonCancel.gameObject.SetActive (false);
        mAniImage.SetActive(false);
	}
	
	/// <summary>
	/// No callbacks gives the animated layout with no buttons. OK alone with the default timeout
	/// gives an OK button. OK alone with any other timeout gives a layout with no buttons that runs
	/// OK when it closes itself. Any cancel callback gives the two-button layout and ignores the
	/// timeout.
	/// </summary>
	public void Show(string str, OK ok = null, OK cancel = null, float timeout = -1.0f)
	{
		if (ok == null && cancel == null) {
			Show(str, timeout);
		}
		else
		{
			if (cancel == null)
			{
				if (timeout == -1.0f) {
					Show (str, ok);
				}
				else
				{
					Show(str, timeout, ok);
				}
			}
			else
			{
				Show(str, ok, cancel);
			}
		}
	}

	void Show(string str, float timeout)
	{
		HideAll ();

		gameObject.SetActive (true);
		mAniImage.SetActive (true);
        mTitle.text = str;	

		// A timeout of zero or less, including the -1 default, means no automatic close, so the
		// view stays until Escape or the manager's Close.
		if (timeout > 0) {
			StartCoroutine (WaitToClose (timeout, null));
		}
	}

	void Show(string str, float timeout, OK ok)
	{
		HideAll ();

		gameObject.SetActive (true);
		mAniImage.SetActive (true);
        mTitle.text = str;

		if (timeout > 0) {
			StartCoroutine (WaitToClose (timeout, ok));
		}
	}
	
	IEnumerator WaitToClose(float sec, OK action)
	{
		yield return new WaitForSeconds (sec);

		Close ();

		PIConfirmMessageViewManager.Instance.Remove (this);

		if (action != null) {
			action();
		}
	}

	void Show(string str, OK ok)
	{
		HideAll ();
		
		gameObject.SetActive (true);
		mButton.gameObject.SetActive (true);
		mTitle.text = str;	
		
		mOK = ok;
	}

	public void ShowWithToggle(string str, OK ok, string tip, TG tg = null)
	{
		HideAll ();

		gameObject.SetActive (true);
		mButton.gameObject.SetActive (true);
		mTitle.text = str;
		mToggleTip.text = tip;
		
		mOK = ok;

		if (tg == null) {
			mToggle.gameObject.SetActive(false);
		}
		else
		{
			mToggle.gameObject.SetActive(true);
			mToggle.isOn = false;
		}

		mTG = tg;
	}

	void Show(string str, OK ok, OK cancel)
	{
		HideAll ();
		
		gameObject.SetActive (true);

		if (ok != null) {
			mButton.gameObject.SetActive (true);
		}
		else
		{
			mButton.gameObject.SetActive (false);
		}

		if (cancel != null) {
			mButtonCancel.gameObject.SetActive (true);
		}
		else
		{
			mButtonCancel.gameObject.SetActive (false);
		}

		mTitle.text = str;
		
		if (ok != null) {
			mOK = ok;
		}

		mCancel = cancel;
	}

	void OnToggle(bool b)
	{
		if (mTG != null) {
			mTG (b);
		}
	}

	void OnClickOK()
	{
		Close ();

		if (mOK != null) {
			mOK();
		}

		// Stops a pending WaitToClose so the timeout cannot also run its action and call Remove.
		StopAllCoroutines ();

		PIConfirmMessageViewManager.Instance.Remove (this);
	}

	void OnClickCancel()
	{
		Close ();

		if (mCancel != null) {
			mCancel();
		}

		StopAllCoroutines ();

		PIConfirmMessageViewManager.Instance.Remove (this);
        MonoSingleton<PIShareManager>.Instance.LockScreen = false;
    }

	public void SetTitle(string str)
	{
		mTitle.text = str;
	}

	public void Close()
	{
		CancelInvoke ();
		// Deactivating first runs OnDisable, which drops the button and toggle listeners before
		// the object is destroyed.
		gameObject.SetActive (false);

		UnityEngine.Object.Destroy (this.gameObject);
	}
}
