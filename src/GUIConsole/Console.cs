/*
 * Console message kinds, and the command delegate: any number of string arguments in, an untyped
 * object out.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GUIConsole
{
	public enum MessageType
	{
		Text,
		Warning,
		Error,
		Success,
		Output,
		Input
	}

	public delegate object ConsoleCommand(params string[] args);
}
