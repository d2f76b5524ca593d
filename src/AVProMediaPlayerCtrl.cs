/*
 * Adapts a MediaPlayer to the PlayerDecoderBase interface. Init gets the shared player instance
 * and subscribes OnVideoEvent, which sends error, ready, first-frame and finished events to the
 * base-class hooks. Load opens a path or URL and clears isApplyMaterial. Each later Process call
 * then tries to hand the player's texture to SetMaterial once. Position and duration in
 * milliseconds are turned into seek-bar fractions and percents.
 */
using System;
using RenderHeads.Media.AVProVideo;
using UnityEngine;

public class AVProMediaPlayerCtrl : PlayerDecoderBase
{
	[HideInInspector]
	public MediaPlayer _mediaPlayer;

	public static Action<string> onError;

	/// <summary>
	/// Cleared by Load and set by SetTexture once a texture has been applied, so SetMaterial runs
	/// once per loaded video.
	/// </summary>
	private bool isApplyMaterial;

	public override DecoderManager.ENUMDECODERSTATE _DecoderState => DecoderManager.ENUMDECODERSTATE.EDRS_CREATED;

	public override void Init()
	{
		base.Init();
		_mediaPlayer = MediaPlayer.GetInstance();
		_mediaPlayer.Init();
		_mediaPlayer.Events.AddListener(OnVideoEvent);
	}

	public override void Deinit()
	{
		base.Deinit();
		if (_mediaPlayer)
		{
			Stop();
			_mediaPlayer.Events.RemoveListener(OnVideoEvent);
		}
	}

	public void AddMsgListener(UnityEngine.Events.UnityAction<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode> call)
	{
		_mediaPlayer.Events.AddListener(call);
	}

	private void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
	{
		switch (et)
		{
		case MediaPlayerEvent.EventType.Error:
			ExecuteErrorEventOnce("AVProMediaPlayerCtrl Load Video Error: [" + errorCode + "]");
			break;
		case MediaPlayerEvent.EventType.ReadyToPlay:
			OnDataReady();
			break;
		case MediaPlayerEvent.EventType.FirstFrameReady:
			OnFirstFrameReady();
			break;
		case MediaPlayerEvent.EventType.FinishedPlaying:
			OnFinishedPlaying();
			break;
		}
	}

	/// <summary>
	/// After the first error the static handler is cleared, so later errors reach no handler until
	/// one is assigned again.
	/// </summary>
	private void ExecuteErrorEventOnce(string str)
	{
		onError.Excute(str);
		onError = null;
	}

	public override void Load(string url, bool autoPlay = true)
	{
		isApplyMaterial = false;
		base.Load(url, autoPlay: true);
		_mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, url, autoPlay);
	}

	public override void Play()
	{
		_mediaPlayer.Play();
	}

	public override void Pause()
	{
		_mediaPlayer.Pause();
	}

	public override void Stop()
	{
		_mediaPlayer.Stop();
		// Unlike Pause, Stop also closes the video.
		_mediaPlayer.CloseVideo();
	}

	public override void UnLoad()
	{
		_mediaPlayer.CloseVideo();
	}

	public override void Process()
	{
		base.Process();
		SetTexture();
	}

	private void SetTexture()
	{
		// Retried on every Process call until the texture producer returns a non-null texture.
		if (!isApplyMaterial && _mediaPlayer != null && _mediaPlayer.TextureProducer != null)
		{
			Texture texture = _mediaPlayer.TextureProducer.GetTexture();
			if (texture != null)
			{
				texture.wrapMode = TextureWrapMode.Repeat;
				SetMaterial(texture.width, texture.height, PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB, new Texture[] { texture });
				isApplyMaterial = true;
			}
		}
	}

	public override bool IsPlaying()
	{
		return _mediaPlayer.Control.IsPlaying();
	}

	public override int GetSeekPosition()
	{
		if (_mediaPlayer.Control.CanPlay())
		{
			return (int)_mediaPlayer.Control.GetCurrentTimeMs();
		}
		// Returns 0 when the player cannot play, and GetDuration returns -1 in that case, so
		// GetSeekBarValue falls back to 0.
		return 0;
	}

	public override int GetDuration()
	{
		if (_mediaPlayer.Control.CanPlay())
		{
			return (int)_mediaPlayer.Info.GetDurationMs();
		}
		return -1;
	}

	public override float GetSeekBarValue()
	{
		if (GetDuration() <= 0)
		{
			return 0f;
		}
		// For example, position 30000 ms and duration 120000 ms give 0.25, and
		// GetCurrentSeekPercent truncates that to 25.
		return (float)GetSeekPosition() / (float)GetDuration();
	}

	public override float GetBufferingProgress()
	{
		return _mediaPlayer.Control.GetBufferingProgress();
	}

	public override int GetCurrentSeekPercent()
	{
		return (int)(GetSeekBarValue() * 100f);
	}

	public override void SetSeekBarValue(float seekTo)
	{
		// seekTo is a fraction of the duration: 0.5 of 120000 ms seeks to 60000 ms.
		int time = (int)(GetDuration() * seekTo);
		_mediaPlayer.Control.Seek(time);
	}

	public override void OnFinishedPlaying()
	{
		// At the end the player stops and rewinds to the start, paused.
		_mediaPlayer.Stop();
		_mediaPlayer.Rewind(pause: true);
	}
}
