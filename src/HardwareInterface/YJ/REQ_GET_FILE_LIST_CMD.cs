/*
 * Uses the base file list request with no changes.
 */
using UnityEngine;
using HardwareInterface;
using CoreFramework;

namespace HardwareInterface.YJ
{
	public class REQ_GET_FILE_LIST_CMD : HardwareInterface.REQ_GET_FILE_LIST_CMD
    {
	}
}
