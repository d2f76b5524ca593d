/*
 * Player contract of three void calls that take no arguments.
 */
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	public interface IMediaPlayer
	{
		void OnEnable();
		void Update();
		void Render();
	}
}
