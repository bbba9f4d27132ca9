/*
 * An attribute for properties or fields that stores one path string, set once by its constructor.
 */
using System;

namespace Briraria.Platform.Search.Indexer.Services.Components.MetadataTypeBuilder
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class OriginalPropertyPathAttirbute : Attribute
	{
		public readonly string Path;

		public OriginalPropertyPathAttirbute(string path)
		{
			Path = path;
		}
	}
}
