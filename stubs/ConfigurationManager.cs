// Stand-in for the platform's configuration manager package (not served by any registry):
// only the marker attribute that SourceMetadata.Entity carries.
using System;

namespace Briraria.Platform.ConfigurationManager
{
	/// <summary>
	/// Marks a type whose instances are stored as configuration values.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class SerializeConfigurationValueAttribute : Attribute
	{
	}
}
