/*
 * A toggle that flips itself on click, sends a device setting command only when it turns on, and
 * then tells its parent item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PIToggle : Toggle 
{
	public PIDeviceInfoItemToggleView _ParentItem;

	public override void OnPointerClick(PointerEventData eventData)
	{
		isOn = !isOn;

        if (isOn)
        {
            PISettingDeviceParser.DoAppCmd(this._ParentItem._SettingItem, isOn?0:1, null, string.Empty);
        }

		this._ParentItem.ToggleEvent (isOn);
	}
}
