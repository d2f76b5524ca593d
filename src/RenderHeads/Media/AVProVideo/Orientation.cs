using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	/// <summary>
	/// Each value names a clockwise rotation in degrees, shown beside it.
	/// </summary>
	public enum Orientation
	{
		Landscape,				// Normal Landscape (0 deg)
		LandscapeFlipped,		// Landscape but flipped (180 deg)
		Portrait,				// 90 degree rotation (90 deg)
		PortraitFlipped,		// 270 degree rotation (270 deg)
	}
}
