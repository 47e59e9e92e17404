// Part of the PRSVault stand-in: the game imports PRSVault.Network and PRSVault.Unity.Data but
// uses nothing from them; these empty markers only make the namespaces exist.
namespace PRSVault.Network
{
	internal static class NamespaceMarker
	{
	}
}

namespace PRSVault.Unity.Data
{
	internal static class NamespaceMarker
	{
	}
}
