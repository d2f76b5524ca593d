// Stand-in for AVPro Video's MediaPlayer (RenderHeads), customised with GetInstance/Init. It is built into the app because
// it uses ErrorCode and IMediaProducer from src/RenderHeads. It opens files and reports events (ReadyToPlay, then
// FirstFrameReady a frame later, or Error when the file is missing), but decodes nothing: no texture, no duration.
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    /// <summary>
    /// Events that OpenVideoFromFile queues reach listeners only from Update, one per frame, and
    /// CloseVideo, Init or a new open drops an event still queued. Play leaves the player stopped
    /// until a file has been opened.
    /// </summary>
    public interface IMediaControl
    {
        bool CanPlay();
        bool IsPlaying();
        float GetCurrentTimeMs();
        float GetBufferingProgress();
        void Seek(float timeMs);
        float GetVolume();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            ReadyToPlay,
            FirstFrameReady,
            FinishedPlaying,
            Error,
        }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation
        {
            AbsolutePathOrURL,
        }

        static MediaPlayer instance;
        readonly MediaPlayerEvent events = new MediaPlayerEvent();
        readonly Playback playback = new Playback();
        MediaPlayerEvent.EventType? pendingEvent;
        ErrorCode pendingError;

        public static MediaPlayer GetInstance()
        {
            if (instance == null)
                instance = new GameObject("MediaPlayer").AddComponent<MediaPlayer>();
            return instance;
        }

        public MediaPlayerEvent Events
        {
            get { return events; }
        }

        public IMediaControl Control
        {
            get { return playback; }
        }

        public IMediaInfo Info
        {
            get { return playback; }
        }

        public IMediaProducer TextureProducer
        {
            get { return playback; }
        }

        public void Init()
        {
            CloseVideo();
        }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay)
        {
            CloseVideo();
            if (!File.Exists(path))
            {
                pendingEvent = MediaPlayerEvent.EventType.Error;
                pendingError = ErrorCode.LoadFailed;
                return false;
            }
            playback.opened = true;
            playback.playing = autoPlay;
            pendingEvent = MediaPlayerEvent.EventType.ReadyToPlay;
            pendingError = ErrorCode.None;
            return true;
        }

        public void Play()
        {
            playback.playing = playback.opened;
        }

        public void Pause()
        {
            playback.playing = false;
        }

        public void Stop()
        {
            playback.playing = false;
        }

        public void Rewind(bool pause)
        {
            if (pause)
                playback.playing = false;
        }

        public void CloseVideo()
        {
            playback.opened = false;
            playback.playing = false;
            pendingEvent = null;
        }

        void Update()
        {
            if (pendingEvent.HasValue)
            {
                MediaPlayerEvent.EventType et = pendingEvent.Value;
                pendingEvent = et == MediaPlayerEvent.EventType.ReadyToPlay ? MediaPlayerEvent.EventType.FirstFrameReady : (MediaPlayerEvent.EventType?)null;
                events.Invoke(this, et, pendingError);
            }
        }

        class Playback : IMediaControl, IMediaInfo, IMediaProducer
        {
            public bool opened;
            public bool playing;

            public bool CanPlay() { return opened; }
            public bool IsPlaying() { return playing; }
            public float GetCurrentTimeMs() { return 0f; }
            public float GetBufferingProgress() { return 0f; }
            /// <summary>
            /// Seek is ignored here and GetCurrentTimeMs stays 0, unlike AVPro Video, where Seek
            /// moves the playhead and the reported time follows playback.
            /// </summary>
            public void Seek(float timeMs) { }
            public float GetVolume() { return 1f; }
            public float GetDurationMs() { return 0f; }
            public int GetTextureCount() { return 0; }
            public Texture GetTexture(int index = 0) { return null; }
            public int GetTextureFrameCount() { return 0; }
            public long GetTextureTimeStamp() { return 0; }
            public bool RequiresVerticalFlip() { return false; }
        }
    }
}
