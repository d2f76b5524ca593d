/*
 * Jalvator main navigation controller that adds nothing to PIMainNavController and inherits all of
 * its behaviour.
 */
using CoreFramework;
using CustomExtension;
using HardwareInterface;
using HardwareInterface.Jalvator;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class JalvatorMainNavController : PIMainNavController
{
}
