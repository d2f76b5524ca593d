using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	public enum ErrorCode
	{
		/// <summary>
		/// Zero means no error, so a default value reports success.
		/// </summary>
		None = 0,

		LoadFailed = 100,					// The platform failed to load the video
		DecodeFailed = 200,					// The codec could not decode the video
	}
}
