using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	/// <summary>
	/// Describes how alpha is packed into the frame beside the colour channels.
	/// </summary>
	public enum AlphaPacking
	{
		None,		// Normal RGB video
		TopBottom,	// Alpha stored in top/bottom half
		LeftRight,	// Alpha stored in left/right half
	}
}
