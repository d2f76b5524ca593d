/*
 * Wraps the base player's decoder to play a file, seek, pause, resume and format position and
 * duration as clock text.
 */
using HardwareInterface;
using UnityEngine;

public class JalvatorVideoPlayerController : PIVideoPlayerController
{
	public override void Play(RawFile file)
	{
		Debug.Log("JalvatorVideoPlayerController");
		// Unloads the current decoder media before loading the new URL.
		_PlayerDecoder.UnLoad();
		_PIPlayerView.UpdateUI(_Files, _CurFile, _LocationFlags);
		_ThisView.UpdateUI(file);
		LoadAndPlay(GetUrl(file));
	}

	public void setVideoPlayerPosition(float value)
	{
		_PlayerDecoder.SetSeekBarValue(value);
	}

	public void VideoPlayer()
	{
		_PlayerDecoder.Play();
	}

	public void VideoPause()
	{
		_PlayerDecoder.Pause();
	}

	public string getCurTime()
	{
		// Returns null instead of text when no decoder exists.
		if (_PlayerDecoder == null)
		{
			return null;
		}
		return stringForTime(_PlayerDecoder.GetSeekPosition());
	}

	public string getEndTime()
	{
		if (_PlayerDecoder == null)
		{
			return null;
		}
		return stringForTime(_PlayerDecoder.GetDuration());
	}

	/// <summary>
	/// Milliseconds become whole seconds, with hours shown only when nonzero: 3725000 gives
	/// 1:02:05, 65000 gives 01:05.
	/// </summary>
	private string stringForTime(int timeMs)
	{
		int totalSeconds = timeMs / 1000;
		int seconds = totalSeconds % 60;
		int minutes = totalSeconds / 60 % 60;
		int hours = totalSeconds / 3600;
		if (hours > 0)
		{
			return $"{hours}:{minutes:D2}:{seconds:D2}";
		}
		return $"{minutes:D2}:{seconds:D2}";
	}
}
