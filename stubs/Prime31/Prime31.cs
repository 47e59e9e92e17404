// Stand-in for Prime31: the game (Billing.cs) imports the namespace but uses nothing from it; this
// empty marker only makes the namespace exist.
namespace Prime31
{
	internal static class NamespaceMarker
	{
	}
}
