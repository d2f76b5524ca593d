/*
 * Shows or hides the view-mode group object to match the toggle state.
 */
using UnityEngine;

public class JalvatorViewModeView : ViewModeView
{
	protected override void OnToggleModeGroup(bool b)
	{
		_viewmodeGroup_go.SetActive(b);
	}
}
