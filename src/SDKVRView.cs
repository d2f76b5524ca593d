/*
 * A VRView subclass with no members of its own, inheriting all behaviour unchanged.
 */
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;

public class SDKVRView : VRView
{

}
