// Stand-in for the Unity engine: Animator, Animation, AudioClip, AudioSource. Nothing animates or sounds here.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
    }

    public class Animation : Behaviour
    {
        // No clips exist here, so Play finds none (returns false, as Unity does for a missing clip) and nothing ever plays.
        public bool isPlaying => false;
        public bool Play(string animation) => false;
        public void Stop() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool mute { get; set; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }
}
