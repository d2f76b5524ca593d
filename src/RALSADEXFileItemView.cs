using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Runtime.InteropServices;
using CoreFramework;
using System.Text;
using System;

/// <summary>
/// List item for one local photo or video. It shows name, day and video length, and offers
/// conversion to a VR file plus delete selection.
/// </summary>
public class RALSADEXFileItemView : USBFileItemView
{
	public Text mNameText;
	public Text mDateText;
	/// <summary>
	/// Shared by every item so that only one video at a time holds the converter open while its
	/// length is read.
	/// </summary>
	static bool _LoadingDuration = false;
	public Button ZMbtn;
  public InputField inputfield;
	public Button _deletBtn;

	/// <summary>
	/// Raised with the file and the chosen folder when the user picks a destination. RalsadexMsg
	/// subscribes here while it is enabled.
	/// </summary>
	public static Action<HardwareInterface.RawFile, string> OnTranscodeReady = null;

	public override void UpdateView(EFileOperationType operationtype,HardwareInterface.RawFile file = null,float progress = 0)
	{
		base.UpdateView(operationtype, file, progress);
		mNameText.text = mFile.getName();
		mDateText.text = mFile.getCreateTimeDayString();

		// Edit mode restores the normal image margins and shows the convert button. Delete mode
		// switches to the selection margins and hides it. Large items keep their layout in both
		// modes.
		if (operationtype == EFileOperationType.FOT_EDIT)
		{
			if(!_IsBig)
			{
				mImage.rectTransform.offsetMin = _NoneMin;
				mImage.rectTransform.offsetMax = _NoneMax;
			    ZMbtn.gameObject.SetActive(true);
			}
			SetSelectColor(false);
		}
		else
		{
			if (operationtype == EFileOperationType.FOT_DEL && (!_IsBig))
			{
				mImage.rectTransform.offsetMin = _CHOOSEMin;
				mImage.rectTransform.offsetMax = _CHOOSEMAX;
                ZMbtn.gameObject.SetActive(false);
			}
		}
	}

	protected override void Start()
	{
		base.Start();
        ZMbtn.onClick.AddListener(ZNOnMainClick);
		mSelectToggle.onValueChanged.AddListener(OnSelectToggle);
		StartCoroutine(StartRequestDuration());
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		ZMbtn.onClick.RemoveAllListeners();

	}


	private void ZNOnMainClick()
	{
		string path = "";
		// The dialog returns a native UTF-16 string. An empty or cancelled choice is treated as a
		// missing folder and ends the click.
		IntPtr usbfiledir = PiMessage.OpenSelectDirectoryDialog(Encoding.Unicode.GetBytes("选择媒体库位置"));
		path = Marshal.PtrToStringUni(usbfiledir);
		Debug.Log("Path: -> " + path);
		if (path.IsNullOrEmpty ()) {
			Debug.LogError ("dir null");
			return;
		}
		if (OnTranscodeReady != null) {
			OnTranscodeReady (this.mFile, path);
		}
		// For photos the conversion is started both here and through OnTranscodeReady, so a photo
		// can reach ConvertToVRFile once from each path.
		if (mFile.getType() == HardwareInterface.RawFile.FileType.TYPE_PHOTO)
		{
			this.ControllerInstance<PIFileSystemController>().DoFileItemOperation(this.mFile);
		   StartCoroutine(HardwareInterface.RalsadexMsg.Instance.ConvertToVRFile(this.mFile,path));
		}

	}

    
    public void DeletFile()
	{ 
		// The item selects itself before the delete request so that the controller's delete covers
		// this file.
		mSelectToggle.isOn = true;
		this.ControllerInstance<RALSADEXFileSystemController>().DoOperation(EFileOperationType.FOT_DEL);
	}


	IEnumerator StartRequestDuration()
	{
		// Waiting one frame gives the item time to be filled by UpdateView before mFile is read.
		yield return 0;
		if (mFile.getType() == HardwareInterface.RawFile.FileType.TYPE_VIDEO && mDuration)
		{
			// Polls once per frame until another item releases the shared flag, then takes it.
			while (_LoadingDuration)
			{
				yield return 0;
			}
			_LoadingDuration = true;
			PIConverter.Init(mFile.getLocation());
			Debug.Log("mFile.getLocation()+" + mFile.getLocation());
			PIVideoStreamInfo _info = PIConverter.GetVideoStreamInfo();
			float duration = _info.duration;
			// The duration is in microseconds. For example, 125000000 gives 125 s, which shows as
			// "02:05".
			int min = (int)(duration / 1000000f / 60);
			int sec = ((int)(duration / 1000000f)) % 60;
			string durationString = string.Format("{0:D2}:{1:D2}", min, sec);
		    if(mDuration)
    		mDuration.text = durationString;
			PIConverter.Deinit();
		}
		// The flag is also cleared for photos, even though a photo never took it.
		_LoadingDuration = false;
	}

	private void SetSelectColor(bool b)
	{

		if (b) {
			gameObject.GetComponent<Image> ().color = HexToColor ("DBDBDBFF");
		} else {
			gameObject.GetComponent<Image> ().color = HexToColor ("FFFFFFFF");
		}
	}

	public override void OnSelectToggle(bool b)
	{
		base.OnSelectToggle(b);
		SetSelectColor(b);

	}


	/// <summary>
	/// Expects RRGGBBAA with an optional "0x" or "#" prefix. Any other length returns black.
	/// Invalid hex digits make byte.Parse throw.
	/// </summary>
	public Color HexToColor(string hex)
	{
		hex = hex.Replace("0x", "");//in case the string is formatted 0xFFFFFF
		hex = hex.Replace("#", "");//in case the string is formatted #FFFFFF
		hex = hex.Trim();
		if(hex.Length!=8){
			return Color.black;
		}
		byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
		byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
		if (hex.Length == 8) {
			a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
		}
		// With "DBDBDBFF", that gives r=DB, g=DB, b=DB, a=FF.
		return new Color32(r, g, b, a);
	}


}
