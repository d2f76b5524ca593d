/*
 * Loads SRT subtitle data and reports a subtitle index and text.
 */
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	public interface IMediaSubtitles
	{
		bool LoadSubtitlesSRT(string data);

		int GetSubtitleIndex();
		string GetSubtitleText();
	}
}
