/*
 * Shows a loading indicator with a percentage while a photo loads. UpdateUI turns it on at zero
 * for each new file, OnProgress updates the percentage, and a finished or failed load hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PIPhotoPlayerView : MediaPlayerViewBase
{
	// 场景中的效果
	public GameObject mWaitingObj; // 加载图标
	public Text mWaitingText; // 加载百分比

	public PIPhotoPlayerController _PhotoPlayerController {
		get { return ControllerInstance<PIPhotoPlayerController>(); }
	}

	public override void UpdateUI (HardwareInterface.RawFile file)
	{
		SetWaiting (true);
	}

	// 是否显示加载图片 progress为显示的进度
	public void SetWaiting (bool isShow, float progress = 0)
	{
		mWaitingObj.SetActive (isShow);

		if (isShow) {
			// Truncates toward zero, so a progress of 0.379 shows 37.
			mWaitingText.text = (int)(progress * 100) + "";
		}
	}

	// 当图像加载完毕之后隐藏加载图标
	public void OnLoadSuc (Texture2D tex)
	{
		SetWaiting (false);
	}

	// 当图像加载失败运行此方法只显示出报错信息
	public void OnLoadFailed (string url, string errorMsg)
	{
		Debug.LogError ("Load Image From " + url + " error:\r\n" + errorMsg);

		SetWaiting (false);
	}

	public void OnProgress (float percent)
	{
		SetWaiting (true, percent);
	}
}
