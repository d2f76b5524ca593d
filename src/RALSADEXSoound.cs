/*
 * Empty subclass; all behaviour comes from PIDeviceInfoController.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RALSADEXSoound : PIDeviceInfoController 
{

}
