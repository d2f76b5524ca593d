// Stand-ins for libraries whose namespaces the app's scripts import without using any type from them
// (DOTween, SimpleJSON, Plugin.XInput, UnityLiveStream). A C# namespace exists only through a type declared
// in it, so each gets one placeholder type that lets the `using` lines stand.
namespace DG.Tweening { internal static class Placeholder { } }
namespace SimpleJSON { internal static class Placeholder { } }
namespace Plugin.XInput { internal static class Placeholder { } }
namespace UnityLiveStream { internal static class Placeholder { } }
