/*
 * Fills a sprite-only dropdown with display modes and turns the chosen option into a
 * C2C_Change_VRMode message. Option 6 stands for both single-eye modes: each selection of it bumps
 * _LeftRightNum, whose parity picks left or right and swaps that option's sprite. Choosing any
 * other option restores the neutral sprite. UpdateToggleState maps the cached mode back to an
 * option, and OnClickItem lets a repeated pick of option 6 switch sides.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CustomExtension;
using HardwareInterface;
using CoreFramework;

public class PIVRModeDropDownView : UIView{
	public List<Sprite> _OptionListSprite;
	private Sprite _NoneSprite;
	public Sprite _LeftSprite;
	public Sprite _RightSprite;

	private Dropdown _Dropdonw;
	/// <summary>
	/// After each increment in UpdateView, an even count means left and an odd count means right.
	/// </summary>
	private int _LeftRightNum =  0;

	protected override void Awake ()
	{
		base.Awake ();

		// The sprite at index 6 is kept as the neutral image of the single-eye option, so the list
		// needs at least seven sprites.
		_NoneSprite = _OptionListSprite [6];

		_Dropdonw = gameObject.GetComponent<Dropdown> ();
		//清掉所有选项
		_Dropdonw.ClearOptions ();
		List<Dropdown.OptionData> optionDatas = new List<Dropdown.OptionData> ();
		foreach (Sprite s in _OptionListSprite) {
			Dropdown.OptionData optionData = new Dropdown.OptionData (s);
			optionDatas.Add (optionData);
		}

		_Dropdonw.AddOptions (optionDatas);
		_Dropdonw.onValueChanged.AddListener(OnDropdownValueChanged);

		UpdateToggleState ();

		UpdateView (_Dropdonw.value);
	}

	// 更新状态转换
	public void UpdateToggleState(){
		VRView.ENUM_SHOWMESH_MODE curMode = MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService ().GetShowMeshMode ();
		switch (curMode) {
		case VRView.ENUM_SHOWMESH_MODE.SMT_ONED:
			_Dropdonw.value = 0;
			break;
		case VRView.ENUM_SHOWMESH_MODE.SMT_TWOD:
			_Dropdonw.value = 1;
			break;
		case VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT:
			_Dropdonw.value = 2;
			break;
		case VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN:
			_Dropdonw.value = 3;
			break;
		case VRView.ENUM_SHOWMESH_MODE.SMT_CYLINDER_OUT:
			_Dropdonw.value = 4;
			break;
		case VRView.ENUM_SHOWMESH_MODE.SMT_NORMAL:
			_Dropdonw.value = 5;
			break;
		case VRView.ENUM_SHOWMESH_MODE.SMT_SINGLE_Left:
			// UpdateView advances the count before it picks a side: from 1 it comes to left.
			_LeftRightNum = 1;
			_Dropdonw.value = 6;
			break;
		// Both single-eye modes share option 6, so the options after it are one lower than
		// their modes.
		case VRView.ENUM_SHOWMESH_MODE.SMT_SINGLE_Right:
			_Dropdonw.value = 6;
			break;
		case VRView.ENUM_SHOWMESH_MODE.SMT_VR:
			_Dropdonw.value = 7;
			break;
		case VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO:
			_Dropdonw.value = 8;
			break;
		}
	}

	public void OnClickItem(){
		// Dropdown fires onValueChanged only when its value changes, so a second pick of option 6
		// is routed here by hand to switch sides.
		if (_Dropdonw.value == 6) {
			OnDropdownValueChanged (6);
		}
	}

	// The modes in the order of the numbers UpdateView returns.
	static readonly VRView.ENUM_SHOWMESH_MODE[] _Modes = {
		VRView.ENUM_SHOWMESH_MODE.SMT_ONED, VRView.ENUM_SHOWMESH_MODE.SMT_TWOD, VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_OUT,
		VRView.ENUM_SHOWMESH_MODE.SMT_SPHERE_IN, VRView.ENUM_SHOWMESH_MODE.SMT_CYLINDER_OUT, VRView.ENUM_SHOWMESH_MODE.SMT_NORMAL,
		VRView.ENUM_SHOWMESH_MODE.SMT_SINGLE_Left, VRView.ENUM_SHOWMESH_MODE.SMT_SINGLE_Right, VRView.ENUM_SHOWMESH_MODE.SMT_VR,
		VRView.ENUM_SHOWMESH_MODE.SMT_ONE_EYE_PANO };

	private void OnDropdownValueChanged(int v){
		int mode = UpdateView (v);
		Message.Send (new C2C_Change_VRMode () { _Mode = _Modes [mode] });
	}

	private int UpdateView(int v){
		int mode = 0;
		if (v == 6) {
			_LeftRightNum = _LeftRightNum + 1;
			int i = _LeftRightNum % 2;
			if (i == 0) {//右单目
				_Dropdonw .options [6].image = _LeftSprite;
			} else if (i == 1) {//左单目
				_Dropdonw .options [6].image = _RightSprite;
			}
			// For example, a count of 3 gives i 1 and mode 7, SMT_SINGLE_Right.
			mode = 6 + i;
		}else if(v > 6){
			// Skips the second single-eye mode: option 7 becomes mode 8, SMT_VR, and option 8
			// becomes mode 9.
			mode = v+1;
			_Dropdonw .options [6].image =_NoneSprite;
		}else{
			mode = v;
			_Dropdonw .options [6].image =_NoneSprite;
		}
		return mode;
	}
}
