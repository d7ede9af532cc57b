// Stand-in for Unity's UnityEngine.UI (not the real one): the namespace exists; the scripts use nothing in it.
namespace UnityEngine.UI {
	internal static class Placeholder { }
}
