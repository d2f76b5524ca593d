/*
 * Setting row with no behaviour beyond the base title and description.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using DG.Tweening;

public class PIDeviceInfoItemTextView : PIDeviceInfoItemBaseView
{

}
