/*
 * A contract for producing, saving and loading dynamic types built from metadata entities, plus a
 * static helper that fingerprints an entity's property names.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using Briraria.Platform.Search.Indexer.Services.Components.Metadata;

namespace Briraria.Platform.Search.Indexer.Services.Components.MetadataTypeBuilder
{
	public interface IMetadataTypeBuilder
	{
		Type GetDynamicType(SourceMetadata metadata, SourceMetadata.Entity entity, Type entityType, Type parentType = null, bool idType = false);
		string GetDynamicTypeName(SourceMetadata.Entity entity, System.Reflection.MemberInfo entityType, bool idType);

		void SaveTypes();
		void LoadTypes();

		public static string GetDynamicTypeHash(SourceMetadata.Entity entity)
		{
			using MD5 md5 = MD5.Create();

			// Non-key properties sort before key properties (false before true), then by name, and
			// the names are joined with "__". For example, a field Name and a key Id give
			// "Name__Id". Its MD5 hash is returned as 32 lowercase hex characters, so renaming a
			// property or changing which properties are keys changes the hash.
			var keys = entity.Properties
				.OrderBy(p => p.IsPrimaryKey)
				.ThenBy(p => p.Name)
				.Select(p => p.Name)
				.Aggregate("", (prev, curr) => prev + (prev.Length > 0 ? "__" : "") + curr);
			byte[] inputBytes = Encoding.UTF8.GetBytes(keys);
			var byteHash = md5.ComputeHash(inputBytes);
			return byteHash.Aggregate("", (stringHash, hashByte) => stringHash + hashByte.ToString("x2"));
		}
	}
}
