/*
 * Drives video playback through whichever decoder DecoderManager currently provides, choosing
 * hardware or software decoding and falling back to software when the decoder reports an error.
 * InitAndPlay saves the stored hardware choice so OnBack can restore it. Play(int) rebuilds the
 * decoder while the startup flag is set, and Play(RawFile) unloads the previous video before
 * loading the new URL. Each frame, Update copies the decoder's readiness, buffering, play state,
 * position and duration into PIVideoPlayerView.
 */
using HardwareInterface;
using System.Collections.Generic;

public class PIVideoPlayerController : MediaPlayerControllerBase
{
	/// <summary>
	/// Static, so every instance shares it; while it is true, Play(int) re-creates the decoder with
	/// hardware requested.
	/// </summary>
	public static bool _IsUseHardwardOnStartup = true;
	/// <summary>
	/// The stored hardware setting read at InitAndPlay, written back in OnBack.
	/// </summary>
	public bool _IsDefaultUsingHardware = false;
	/// <summary>
	/// The choice passed to DecoderManager on the next InitDecoder; both error handlers set it to
	/// false.
	/// </summary>
	public bool _IsTempUsingHardware = false;

	public PlayerDecoderBase _PlayerDecoder {
		get { return MonoSingleton<DecoderManager>.Instance.GetCurrentPlayerDecoder (); }
	}

	// 视频界面
	PIVideoPlayerView _VideoPlayerView {
		get { return ViewInstance<PIVideoPlayerView>(); }
	}
		
	public override void InitAndPlay (List<RawFile> files, int startIndex, RawFile.LocationFlags locationFlags)
	{
		//根据上次保存的配置同步带值
		_IsDefaultUsingHardware = MonoSingleton<DecoderManager>.Instance.GetCurrentVideoFileHardware ();
		_IsTempUsingHardware = _IsUseHardwardOnStartup;

		base.InitAndPlay (files, startIndex, locationFlags);
	}

	// 处理点击视频文件事件
	public override void Play (RawFile file)
	{
		// 防止有上一个文件没有反初始化造成重复播放
		_PlayerDecoder.UnLoad ();

		base.Play (file);
		LoadAndPlay (GetUrl (file));
		// PIPlayerView compares _CurrentUrl with the download server's host to tell whether the
		// video still streams from the remote device.
		_CurrentUrl = GetUrl (file);
	}

	// 每次点击一个视频文件播放
	protected override void Play (int index)
	{
		// 因为每次调用初始化解码器 所以每个视频没有这个方法只会初始化一次解码器
		if (_IsUseHardwardOnStartup) {
			DeInitDecoder ();

			// 获得本地的解码器设置改变
			_IsTempUsingHardware = _IsUseHardwardOnStartup;
			InitDecoder ();
		}
		base.Play (index);
	}

	// 显式地或者是默认地使用0 或1
	protected override void InitDecoder ()
	{
		MonoSingleton<DecoderManager>.Instance.SetCurrentVideoFileHardware (_IsTempUsingHardware);
		MonoSingleton<DecoderManager>.Instance.StartVideoFileDecoder ();

		PlayerDecoderBase vpc = MonoSingleton<DecoderManager> .Instance.GetCurrentPlayerDecoder ();
		if (vpc is MediaPlayerCtrl) {
			MediaPlayerCtrl mediaPlayer = vpc as MediaPlayerCtrl;
			// Any earlier handler is removed first, so only one is attached per decoder.
			mediaPlayer.OnVideoError -= OnHardwareError;
			mediaPlayer.OnVideoError += OnHardwareError;
		}
		if (vpc is AVProMediaPlayerCtrl) {
			AVProMediaPlayerCtrl avProPlayer = vpc as AVProMediaPlayerCtrl;
			// Here the event is reached through the type rather than the decoder instance.
			AVProMediaPlayerCtrl.onError -= OnHardwareError;
			AVProMediaPlayerCtrl.onError += OnHardwareError;
		}
	}

	private void OnHardwareError (string errMsg)
	{
		UnityEngine.Debug.LogError ("Hardware Decoder error: " + errMsg);

		// Unlike the enum overload, this one does not write false to DecoderManager itself before
		// retrying the same file.
		_PlayerDecoder.Deinit ();
		_IsTempUsingHardware = false;
		InitDecoderAndPlay (_CurFile);
	}

	private void OnHardwareError (MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCode, MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCodeExtra)
	{
		UnityEngine.Debug.LogError ("Hardware video error:" + errorCode + " " + errorCodeExtra);

		// Like the string overload, this clears _IsTempUsingHardware and rebuilds the decoder,
		// so the retry uses software decoding for the same file.
		MonoSingleton<DecoderManager>.Instance.SetCurrentVideoFileHardware (false);
		_PlayerDecoder.Deinit ();
		_IsTempUsingHardware = false;
		InitDecoderAndPlay (_CurFile);
	}

	public override void OnBack ()
	{
		MonoSingleton<DecoderManager>.Instance.SetCurrentVideoFileHardware (_IsDefaultUsingHardware);
		base.OnBack ();
	}

	// 获得具体视频大小
	protected override string GetMediaParam (RawFile file)
	{
		return MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService ().GetVideoParam (GetLocalPath (file));
	}

	//分享视频
	public override void ShareCurFile (){
		Pause ();
		base.ShareCurFile ();
	}

	//删除视频
	public override void DeleteCurFile (){
		// Playback is torn down before the base class deletes the file.
		DeInit ();
		base.DeleteCurFile ();
	}
	void Update ()
	{
		// With no decoder there is nothing to show this frame.
		if (_PlayerDecoder == null) {
			return;
		}

		// 判断视频是否加载完毕
		bool ready = _PlayerDecoder._FirstFrameReady;
		// Until the first frame arrives, the waiting indicator shows the buffering progress.
		if (ready) {
			_VideoPlayerView.SetWaiting (false);
		} else {
			_VideoPlayerView.SetWaiting (true, _PlayerDecoder.GetBufferingProgress ());
		}
			
		if (_PlayerDecoder.IsPlaying ()) {
			_VideoPlayerView.ShowBigPlayBtn (false);
			_VideoPlayerView.SetPlayPauseButtonState (true);
			_VideoPlayerView.SetTime (_PlayerDecoder.GetSeekPosition (), _PlayerDecoder.GetDuration ());
		} else {
			// 首帧数据加载进来后显示大的暂停播放按钮
			if (ready) {
				_VideoPlayerView.ShowBigPlayBtn (true);
			}
			_VideoPlayerView.SetPlayPauseButtonState (false);
		}

		// The seek bar is set through SetProgressValue, so this per-frame update does not trigger
		// a seek.
		_VideoPlayerView.SetProgressValue (_PlayerDecoder.GetSeekBarValue ());
		_VideoPlayerView.SetTime (_PlayerDecoder.GetSeekPosition (), _PlayerDecoder.GetDuration ());
		_VideoPlayerView.UpdateBufferProgressValue ();
	}

	public void LoadAndPlay (string url)
	{
		if (MonoSingleton<DecoderManager>.Instance.IsCurrentPlayer ()) {
			_PlayerDecoder.Load (url, true);
		}
	}

	public void Play ()
	{
		_PlayerDecoder.Play ();
	}

	public override void Stop ()
	{
		_PlayerDecoder.Stop ();
	}

	public void TogglePlay ()
	{
		if (_PlayerDecoder.IsPlaying ()) {
			_PlayerDecoder.Pause ();
		} else {
			_PlayerDecoder.Play ();
		}
	}

	public void Pause ()
	{
		_PlayerDecoder.Pause ();
	}

	public void UnLoad ()
	{
		_PlayerDecoder.UnLoad ();
	}

	public void SetSeekBarValue (float value)
	{
		_PlayerDecoder.SetSeekBarValue (value);
	}
}
