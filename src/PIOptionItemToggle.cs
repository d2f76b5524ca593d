/*
 * Toggle for an option row that flips itself on click. When switched on, it runs the row's app
 * command and falls back to OptionItemSelectEvent if that returns false; it then refreshes the
 * row.
 */
using UnityEngine;
using HardwareInterface;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PIOptionItemToggle : Toggle
{
    public PIItemOptionItemBaseView _ParentItem;

    public override void OnPointerClick(PointerEventData eventData)
    {
        isOn = !isOn;
        if (isOn)
        {
            if (PISettingDeviceParser.DoAppCmd(_ParentItem.mItem, _ParentItem.mValue, _ParentItem.mParentDeviceInfoItemBaseView, string.Empty) == false)
            {
                _ParentItem.OptionItemSelectEvent(_ParentItem.mItem, _ParentItem.mValue);
            }
        }
        _ParentItem.UpdateView();
    }
}
