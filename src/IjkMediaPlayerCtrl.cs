/*
 * Wraps a native ijk media player as a decoder whose video ends up in three Unity YUV textures.
 * Load stores the URI, and openVideo builds a player, wires its callbacks and starts asynchronous
 * preparation. Play and Pause record a target state that the prepared callback applies once
 * preparation ends. Each Process call polls one native message, then schedules an end-of-frame
 * coroutine. That coroutine reads the frame size from native memory, rebuilds the textures when
 * the size changes and issues a render event. PlayerDecoderBase supplies no-op defaults, the ready
 * event and the first-frame flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using UnityEngine;
using UnityEngine.UI;

using UnityLiveStream;

public class IjkMediaPlayerCtrl : PlayerDecoderBase
{
		/// <summary>
		/// Static, so every instance of this class reads and replaces the same player; null means
		/// no player is open.
		/// </summary>
		private static IjkMediaPlayer mMediaPlayer;

		private string mUri;


		/// <summary>
		/// ERROR, IDLE and PREPARING count as not ready in isInPlaybackState; the other states let
		/// start, pause, seek and position queries reach the player.
		/// </summary>
		private static readonly int STATE_ERROR = -1;
		private static readonly int STATE_IDLE = 0;
		private static readonly int STATE_PREPARING = 1;
		private static readonly int STATE_PREPARED = 2;
		private static readonly int STATE_PLAYING = 3;
		private static readonly int STATE_PAUSED = 4;
		private static readonly int STATE_PLAYBACK_COMPLETED = 5;

		/// <summary>
		/// mCurrentState is what the native player has reached; mTargetState is what callers asked
		/// for, applied by the prepared callback if Play came before preparation finished.
		/// </summary>
		private int mCurrentState = STATE_IDLE;
		private int mTargetState = STATE_IDLE;

		/// <summary>
		/// Set by the buffering listener and reset to 0 in openVideo; GetCurrentSeekPercent returns
		/// it.
		/// </summary>
		private int mCurrentBufferPercentage;

		private int mSeekWhenPrepared;  // recording the seek position while preparing
		private bool mCanPause = true;
		private bool mCanSeekBack = true;
		private bool mCanSeekForward = true;

		/// <summary>
		/// Gates both Log and LogError, so exceptions caught in openVideo are not printed while
		/// this is false.
		/// </summary>
		private bool isShowLog = false;
		

		public IjkMediaPlayerCtrl ()
		{
		}


		public override void Init()
		{
			base.Init ();
			Log ("Unity_Player_Init()");
			IjkMediaPlayer.Unity_Player_Init ();

			// texture
			mLastHeight = 0;
			// Zeroing the cached size makes the 64x64 call below allocate, since
			// CreateTextureAndPassToPlugin returns early on an unchanged size.
			mLastWidth = 0;
			// Native memory holding a FrameInfo, read every frame by CallPluginAtEndOfFrames;
			// IntPtr.Zero skips that read.
			mFrameInfoPtr = UNJni.UnityGetUnityFrameInfo();

			CreateTextureAndPassToPlugin (64,64);

			MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EPM_YUV,new Texture[]{mtexY,mtexU,mtexV});
				
		}

		public override void Deinit()
		{
			base.Deinit ();
			Stop ();
			UnLoad ();

			mLastHeight = 0;
			// Zeroing the size makes the next Init allocate textures again.
			mLastWidth = 0;
		}

		// We want to create a new texture whenever the size of the movie changes
		int mLastWidth = 0;
		int mLastHeight = 0;

		Texture2D mtexY;
		Texture2D mtexU;
		Texture2D mtexV;

		// We cache the FrameInfo struct that we get from native code
		FrameInfo mFrameInfo;

		// And similarly cache the unmanaged memory pointer to it
		IntPtr mFrameInfoPtr;

		/// <summary>
		/// Filled by Marshal.PtrToStructure from native memory, so the field order and types must
		/// match the native layout.
		/// </summary>
		public struct FrameInfo{
			public int width;
			public int height;
			public int frameRate;
			public float totalTime;
		}
		#region implmented abstract

		public override DecoderManager.ENUMDECODERSTATE _DecoderState
		{
			get
			{
				return DecoderManager.ENUMDECODERSTATE.EDS_STREAM_FROM_FILE_ANDCACHE;
			}
		}

		/// <summary>
		/// Play is always called here, whatever autoPlay is; it sets the target to PLAYING so the
		/// prepared callback starts playback.
		/// </summary>
		public override void Load(string path,bool autoPlay = true)
		{
			Log ("url" + path);
			mUri = path;
			mSeekWhenPrepared = 0; //seek to 0
			openVideo ();
			Play ();
		}
		
		public override void Play ()
		{
			Log ("Play");
			// While preparing this only records the target; the prepared callback calls Play
			// again.
			if ( isInPlaybackState() ) {
				mMediaPlayer.start();
				mCurrentState = STATE_PLAYING;
			}
			mTargetState = STATE_PLAYING;
		}
		
		public override void Pause ()
		{
			Log ("pause");
			// A pause while still preparing only sets the target, which stops the prepared
			// callback from starting playback.
			if (isInPlaybackState()) {
				if (mMediaPlayer.isPlaying()) {
					mMediaPlayer.pause();
					mCurrentState = STATE_PAUSED;
				}
			}
			mTargetState = STATE_PAUSED;
		}
		
		public override void Stop ()
		{
			Log ("Stop");
			stopPlayback ();
		}
		
		
	
		/// <summary>
		/// Returns -1 when no prepared player exists.
		/// </summary>
		public override int GetDuration ()
		{
			if (isInPlaybackState()) {
				return (int)mMediaPlayer.getDuration();
			}
			return -1;
		}
		
		public override int GetSeekPosition ()
		{
			if (isInPlaybackState()) {
				return (int)mMediaPlayer.getCurrentPosition();
			}
			return 0;
		}
		
		public override float GetSeekBarValue ()
		{
			// Example: duration 200000 and position 50000 give 0.25. Before preparation duration
			// is -1 and position 0, so the result is 0 / -1, not a division by zero.
			if (GetDuration() == 0) {
				return 0f;
			}
			return GetSeekPosition() * 1.0f / GetDuration();
		}
		
		public override void SetSeekBarValue (float s)
		{
			// Example: s = 0.25 with duration 200000 seeks to 50000. Before preparation
			// GetDuration returns -1, so the position is 0 or negative and seekTo stores it.
			int seekPosition = (int)(GetDuration() * s);
			seekTo(seekPosition);
		}
		#endregion

		public override void Process ()
		{
			base.Process ();
			Update ();
			// Starts a new coroutine on the DecoderManager singleton on each call.
			MonoSingleton<DecoderManager>.Instance.StartCoroutine (CallPluginAtEndOfFrames ());
		}

		public override void UnLoad ()
		{
			// Releases without calling stop, unlike stopPlayback.
			if (mMediaPlayer != null) {
				mMediaPlayer.release();
				mMediaPlayer = null;
				mCurrentState = STATE_IDLE;
				mTargetState = STATE_IDLE;
			}
		}


		public override bool IsPlaying ()
		{
			return isInPlaybackState() && mMediaPlayer.isPlaying();
		}

		public override int GetCurrentSeekPercent ()
		{
			// Returns the last buffering percentage the player reported, or 0 once the player has
			// been released.
			if (mMediaPlayer != null) {
				return mCurrentBufferPercentage;
			}
			
			return 0;
		}

		private void Update()
		{
			if(mMediaPlayer == null)
				return;
			int what;
			int arg1;
			int arg2;
			// Reads at most one queued native message per call; a return of 1 means one was read,
			// and it is handed to the player.
			int r = IjkMediaPlayer.GetPlayerMessage(out what,out arg1,out arg2);
			if (r == 1)
				mMediaPlayer.ProcessNativeMessage(what,arg1,arg2);
		}
		
		private void stopPlayback() {
			// Resets both states to IDLE, so isInPlaybackState stays false until a new preparation
			// completes.
			if (mMediaPlayer != null) {
				mMediaPlayer.stop();
				mMediaPlayer.release();
				mMediaPlayer = null;
				mCurrentState = STATE_IDLE;
				mTargetState  = STATE_IDLE;
			}
		}
		
		private void openVideo() {
			if (mUri == null) {
				// not ready for playback just yet, will try again later
				return;
			}
			
			Log (
				"open video " + mUri
				);
			// Any existing player is stopped and released before a new one is created.
			stopPlayback ();
			try {

			mMediaPlayer = createPlayer();
			mMediaPlayer.setOnPreparedListener(
				delegate () {
					mCurrentState = STATE_PREPARED;
				_FirstFrameReady = true;
				OnDataReady();
				int seekToPosition = mSeekWhenPrepared;  // mSeekWhenPrepared may be changed after seekTo() call
				// Zero means no pending seek; the state is now PREPARED, so seekTo seeks directly.
				if (seekToPosition != 0) {
					seekTo(seekToPosition);
				}
				// Applies a Play issued during preparation; after a Pause the target is PAUSED and
				// the player is not started.
				if (mTargetState == STATE_PLAYING) {
					Play();
				}
			});
			
			mMediaPlayer.setOnCompletionListener(
				delegate () {
					mCurrentState = STATE_PLAYBACK_COMPLETED;
					mTargetState = STATE_PLAYBACK_COMPLETED;
			});

			mMediaPlayer.setOnErrorListener(
				delegate (int framework_err,int impl_err) {
				Debug.LogError("Error: " + framework_err + "," + impl_err);
			
				// Both states become ERROR, so playback calls do nothing until Load opens a new
				// player.
				mCurrentState = STATE_ERROR;
				mTargetState = STATE_ERROR;
				return true;
			});
			
			mMediaPlayer.setOnInfoListener(
				delegate (int what, int extra) {
			});

			mMediaPlayer.setOnBufferingUpdateListener(
				delegate (int percent) {
					mCurrentBufferPercentage = percent;
			});

			mCurrentBufferPercentage = 0;
			Log ("mMediaPlayer.setDataSource(mUri.ToString())");
			mMediaPlayer.setDataSource (mUri.ToString());
			Log ("mMediaPlayer.prepareAsync()");
			mMediaPlayer.prepareAsync();
			// PREPARING is set only if setDataSource and prepareAsync did not throw.
			mCurrentState = STATE_PREPARING;
			} catch (Exception ex) {
				LogError(ex + " " + mUri);
				// An exception from any step above ends here, and mMediaPlayer may already hold
				// the new player.
				mCurrentState = STATE_ERROR;
				mTargetState = STATE_ERROR;
			}
		}
		
		IjkMediaPlayer createPlayer() {
		IjkMediaPlayer mIjkMediaPlayer = null;
		Log("createPlayer()");		
		mIjkMediaPlayer = new IjkMediaPlayer();

		return mIjkMediaPlayer;
	}
		
		bool isInPlaybackState() {
			// PREPARED, PLAYING, PAUSED and PLAYBACK_COMPLETED count as playback states, and only
			// with a non-null player.
			return (mMediaPlayer != null &&
			        mCurrentState != STATE_ERROR &&
			        mCurrentState != STATE_IDLE &&
			        mCurrentState != STATE_PREPARING);
		}

		//设定视频播放位置
		void seekTo(int msec) {
			// Before preparation the position is stored for the prepared callback; a direct seek
			// clears any stored one.
			if (isInPlaybackState()) {
				mMediaPlayer.seekTo (msec);
				mSeekWhenPrepared = 0;
			} else {
				mSeekWhenPrepared = msec;
			}
		}
		
		bool 
			canPause() {
				return mCanPause;
			}
		
		bool
			canSeekBackward() {
				return mCanSeekBack;
			}
		
		bool
			canSeekForward() {
				return mCanSeekForward;
			}
		
		int 
			getAudioSessionId() {
				return 0;
			}

		void Log(object message)
		{
			if(isShowLog)
				Debug.Log("ijkPlayer " + message);
		}

		void LogError(object message)
		{
			if(isShowLog)
				Debug.LogError("ijkPlayer " + message);
		}

		void UpdateInfoHUD(){
			// The property reads below are static calls, and mp only serves to skip them when
			// there is no player.
			IjkMediaPlayer mp = mMediaPlayer;
			if (mp == null)
				return;
			
			float vdec = IjkMediaPlayer.IjkMediaPlayer_getPropertyFloat(IjkMediaPlayer.PROP_FLOAT_VIDEO_DECODE_FRAMES_PER_SECOND, 0.0f);
			float vout = IjkMediaPlayer.IjkMediaPlayer_getPropertyFloat(IjkMediaPlayer.PROP_FLOAT_VIDEO_OUTPUT_FRAMES_PER_SECOND, 0.0f);
			long vcacheDuration = IjkMediaPlayer.IjkMediaPlayer_getPropertyLong(IjkMediaPlayer.FFP_PROP_INT64_VIDEO_CACHED_DURATION, 0);
			long acacheDuration = IjkMediaPlayer.IjkMediaPlayer_getPropertyLong(IjkMediaPlayer.FFP_PROP_INT64_AUDIO_CACHED_DURATION, 0);
			long vcacheBytes = IjkMediaPlayer.IjkMediaPlayer_getPropertyLong(IjkMediaPlayer.FFP_PROP_INT64_VIDEO_CACHED_BYTES, 0);
			long acacheBytes = IjkMediaPlayer.IjkMediaPlayer_getPropertyLong(IjkMediaPlayer.FFP_PROP_INT64_AUDIO_CACHED_BYTES, 0);

			string hudText = string.Format ("fps {0:#.00}/{1:#.00}\nv-cache {2}, {3}\na-cache {4}, {5}", vdec, vout, formatedDurationMilli(vcacheDuration), formatedSize(vcacheBytes), formatedDurationMilli(acacheDuration), formatedSize(acacheBytes)).Replace("\\n", "\n");
		}

		 static string formatedDurationMilli(long duration) {
			// Example: 1500 gives "1.50 sec" and 999 gives "999 msec".
			if (duration >= 1000)
				return string.Format("{0:#.00} sec", duration / 1000.0f);
			else
				return string.Format("{0:D} msec", duration);
		}

		 static string formatedSize(long bytes) {
			// Uses units of 1000: 1500000 gives "1.50 MB", 5000 gives "5.0 KB", 42 gives "42 B".
			if (bytes >= 100 * 1000)
				return string.Format("{0:#.00} MB", bytes / 1000.0f / 1000.0f);
			else if (bytes >= 100)
				return string.Format("{0:#.0} KB", bytes / 1000.0f);
			else
				return string.Format("{0:D} B", bytes);
		}

		//-------------------

		void CreateTextureAndPassToPlugin(int width,int height)
		{
			// Textures are rebuilt only on a size change; a zero dimension returns without
			// updating the cached size.
			if(width==mLastWidth && height == mLastHeight)
				return;
			if(width==0 || height == 0)
				return;
			mLastWidth = width;
			mLastHeight = height;
			// Create a texture
			{
				// Y starts at 0 and U, V at 128, the neutral chroma value, so the cleared frame
				// has no color tint.
				Color32[] col = new Color32[width*height];
				for (int i = 0; i < col.Length; ++i)
					col[i].a = 0;
				
				// Create Y texture
				if(mtexY)
					UnityEngine.Object.Destroy(mtexY);
				mtexY = new Texture2D(width, height, TextureFormat.Alpha8, false);
				mtexY.filterMode = FilterMode.Bilinear;
				mtexY.wrapMode = TextureWrapMode.Clamp;
				mtexY.SetPixels32(col);
				mtexY.Apply();
				
				// Create U,V texture
				col = new Color32[width/2 * (height/2)]; 
				for (int i = 0; i < col.Length;++i)
					col[i].a=128;
				if(mtexU)
					UnityEngine.Object.Destroy(mtexU);
				mtexU = new Texture2D(width/2, height/2, TextureFormat.Alpha8, false);
				mtexU.filterMode = FilterMode.Point;
				mtexU.wrapMode = TextureWrapMode.Clamp;
				mtexU.SetPixels32(col);
				mtexU.Apply();
				
				if(mtexV)
					UnityEngine.Object.Destroy(mtexV);
				mtexV = new Texture2D(width/2, height/2, TextureFormat.Alpha8, false);
				mtexV.filterMode = FilterMode.Point;
				mtexV.wrapMode = TextureWrapMode.Clamp;
				mtexV.SetPixels32(col);
				mtexV.Apply();						
				
				MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetPreRenderTextureSize(width,height);

				// Pass texture pointers to the plugin
				UNJni.SetTextureFromUnity(mtexY.GetNativeTexturePtr(),mtexU.GetNativeTexturePtr(),mtexV.GetNativeTexturePtr());

				MonoSingleton<PanoBoardRenderMaterialManager>.Instance.SetTextureMode(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EPM_YUV,new Texture[]{mtexY,mtexU,mtexV});
				
			}
			
		}
		
		
		IEnumerator CallPluginAtEndOfFrames()
		{
			// Wait until all frame rendering is done
			yield return new WaitForEndOfFrame();
			
			// Check if the dimensions of the movie have changed, in which case
			// we need to reallocate a texture to hold it
			if(mFrameInfoPtr != IntPtr.Zero) {
				mFrameInfo = (FrameInfo) Marshal.PtrToStructure(mFrameInfoPtr, typeof(FrameInfo));
				// A zero size means no decoded frame yet, so no render event is issued.
				if(mFrameInfo.width==0 || mFrameInfo.height ==0)
					yield break;
				CreateTextureAndPassToPlugin(mFrameInfo.width, mFrameInfo.height);
				
				// Packs the size into the event id: 1920x1080 gives (1920<<16)+1080 = 125830200.
				// The height must fit in 16 bits to keep the two fields apart.
				GL.IssuePluginEvent(UNJni.GetRenderEventFunc(), (mLastWidth << 16) + mLastHeight);		
			}
		}
	}

/// <summary>
/// Base for player decoders: virtual defaults that subclasses override, plus the ready event and
/// the first-frame flag.
/// </summary>
public class PlayerDecoderBase : DecoderBase
{
	//Task
	public OnDataReadyDelegate _ReadyEvnet;
	
	//let handleevent to perform some functions at the start,avoid update event before startup
	public bool _FirstFrameReady;


	public delegate void OnDataReadyDelegate();
	
	//PlayerDecoderBase(Stream==File) 
	public override DecoderManager.ENUMDECODERSTATE _DecoderState
	{
		get
		{
			return DecoderManager.ENUMDECODERSTATE.EDS_STREAM_FROM_FILE;
		}
	}

	public override void Load(string url,bool autoPlay = true)
	{
		//for avaiding the oldBufferPlay

		ATrace.Log("PlayerDecoderBase:Load");

		// False from here until OnFirstFrameReady or a subclass sets it again.
		_FirstFrameReady = false;
		
		base.Load (url, autoPlay);
	}
	
	public virtual void Play()
	{
	}

	public virtual void Pause()
	{}

	public virtual void Stop()
	{}

	public virtual void UnLoad()
	{}

	public virtual bool IsPlaying()
	{
		return false;
	}

	/// <summary>
	/// -1 from position, duration and seek-bar value means no value is known.
	/// </summary>
	public virtual int GetSeekPosition()
	{
		return -1;
	}
	public virtual int GetDuration()
	{
		return -1;

	}
	public virtual float GetSeekBarValue()
	{		return -1;
	}


	public virtual float GetBufferingProgress()
	{
		return 0;
	}
	
	public virtual int GetCurrentSeekPercent()
	{
		return 0;
	}
	public virtual void SetSeekBarValue(float seekTo)
	{}


	public virtual void OnDataReady()
	{
		// IjkMediaPlayerCtrl calls this from its prepared callback; nothing happens when no
		// handler is attached.
		if(_ReadyEvnet!=null)
			_ReadyEvnet();
	}


	public virtual void OnFirstFrameReady()
	{
		ATrace.Log("PlayerDecoderBase:OnFirstFrameReady");
		// IjkMediaPlayerCtrl sets this same flag directly in its prepared callback.
		_FirstFrameReady = true;
	}

	public virtual void OnFinishedPlaying()
	{
	}
}
