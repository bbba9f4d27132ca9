/*
 * Groups the fields of a generated type by the index names their metadata properties declare,
 * descending into nested entity properties. Parse walks an entity's non-key properties alongside
 * the matching runtime type and fills one shared dictionary. Fields of nested entities are
 * FieldInfo objects of the nested type, not of the top-level type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Briraria.Platform.Search.Indexer.Services.Components.Indexer;
using Briraria.Platform.Search.Indexer.Services.Components.Metadata;
using Newtonsoft.Json;

namespace Briraria.Platform.Search.Indexer.Services.Extensions;

public static class SourceMetadataEntityExtensions
{
    public static Dictionary<string, FieldInfo[]> GetTypeFieldGroups(
        this SourceMetadata.Entity entity,
        Type dynamicType,
        SourceMetadata sourceMetadata
    )
    {
        var fieldGroups = new Dictionary<string, List<FieldInfo>>();
        void Parse(Type parseType, SourceMetadata.Entity parseEntity)
        {
            foreach (var field in parseEntity.Properties.Where(property => !property.IsPrimaryKey))
            {
                var indexes = field.Indexes;
                // A property with no index names goes into the default group, while one listing
                // "a" and "b" is added to both groups.
                if (indexes == null || !indexes.Any())
                {
                    indexes = new[] { IIndexerService.DefaultGroupName };
                }

                var fieldInfo = parseType.GetField(field.GetName);
                if (fieldInfo == null)
                {
                    // A missing field aborts with a JSON payload naming the wanted field, the
                    // type, and its property and field names.
                    throw new NotSupportedException(
                        JsonConvert.SerializeObject(new
                        {
                            field.GetName,
                            PropertyNames = parseType.GetProperties().Select(p => p.Name).ToArray(),
                            Type = parseType.FullName,
                            FieldNames = parseType.GetFields().Select(f => f.Name).ToArray(),
                        })
                    );
                }

                if (field.Type == SourceMetadata.PropertyType.Entity)
                {
                    // Nested entity names must be unique, as SingleOrDefault throws on duplicates.
                    // For an array field the element type is parsed, and the entity-typed field
                    // itself joins no group.
                    var nestedEntity = sourceMetadata.Entities.SingleOrDefault(ek => ek.Name == field.EntityParams.Name);
                    Parse(fieldInfo.FieldType.IsArray ? fieldInfo.FieldType.GetElementType() : fieldInfo.FieldType, nestedEntity);
                }
                else
                {
                    foreach (var index in indexes)
                    {
                        if (!fieldGroups.TryGetValue(index, out var group))
                        {
                            group = new List<FieldInfo>();
                            fieldGroups.Add(index, group);
                        }

                        group.Add(fieldInfo);
                    }
                }
            }
        }

        Parse(dynamicType, entity);


        return fieldGroups.ToDictionary(pg => pg.Key, pg => pg.Value.ToArray());
    }
}
