// Stand-in for the Unity engine: UnityEngine.Video, imported by the app but with no member used; nothing plays.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour { }
}
