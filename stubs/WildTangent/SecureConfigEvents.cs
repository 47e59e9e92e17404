// Stand-in for the event signatures of WildTangent's SecureConfig.
using System.Collections.Generic;

namespace WildTangent
{
	public delegate void SecureConfigsFoundHandler(bool fromNetwork, Dictionary<string, string> values);

	public delegate void SecureConfigErrorHandler(bool fromNetwork, int resultCode);
}
