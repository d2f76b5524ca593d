/*
 * Uses the base device key check request with no changes.
 */
using UnityEngine;
using HardwareInterface;
using CoreFramework;

namespace HardwareInterface.YJ
{
	public class REQ_DEVICE_CHECKKEY_CMD : HardwareInterface.REQ_DEVICE_CHECKKEY_CMD
    {
	}
}
