/*
 * Shows a confirm dialog with title, description and cancel button; the OK button and its callback
 * are set only when an OK callback is given, otherwise the previous mOK stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class DescriptionConfirmMessageView : PIConfirmMessageView
{
	public Text mDesc;

	public void ShowWithDescription(string title, string desc, OK ok, OK cancel)
	{
		CancelInvoke();
		HideAll();
		base.gameObject.SetActive(true);
		if (ok != null)
		{
			mButton.gameObject.SetActive(true);
		}
		mButtonCancel.gameObject.SetActive(true);
		mTitle.gameObject.SetActive(true);
		mDesc.gameObject.SetActive(true);
		mTitle.text = title;
		mDesc.text = desc;
		if (ok != null)
		{
			mOK = ok;
		}
		mCancel = cancel;
	}
}
