// Stand-in for the Prime31 plugins' namespace: LocalNotificationManager.cs has `using Prime31;` and
// uses nothing from it, so this only makes the namespace exist.
namespace Prime31
{
	internal static class NamespaceMarker
	{
	}
}
