/*
 * Reflection helpers that treat fields and properties alike, find the element type of arrays and
 * enumerables, and name an entity's index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Briraria.Platform.Search.Indexer.Services.Components.Metadata;
using Briraria.Platform.Search.Indexer.Services.Components.MetadataTypeBuilder;

namespace Briraria.Platform.Search.Indexer.Services.Extensions;

#pragma warning disable format

public static class TypeExtensions
{
    public static (MemberInfo Member, Type Type) GetPropertyOrField(this Type type, string name)
    {
        // A field wins over a property of the same name; when neither exists,
        // NotSupportedException is thrown.
        var field = type.GetField(name);
        if (field != null) return (field, field.FieldType);

        var property = type.GetProperty(name)
            ?? throw new NotSupportedException();

        return (property, property.PropertyType);
    }

    /// <summary>
    /// Any member other than a field or property throws NotSupportedException, as in SetValue.
    /// </summary>
    public static object GetValue(this MemberInfo member, object @object)
        => member switch
        {
            FieldInfo field       => field.GetValue(@object),
            PropertyInfo property => property.GetValue(@object),
            _                     => throw new NotSupportedException(),
        };

    public static void SetValue(this MemberInfo member, object @object, object value)
    {
        switch (member)
        {
            case FieldInfo field:
                field.SetValue(@object, value);
                break;
            case PropertyInfo property:
                property.SetValue(@object, value);
                break;
            default:
                throw new NotSupportedException();
        }
    }

    public static Type GetArrayElementType(this Type type)
    {
        Type GetEnumerable(Type localType)
        {
            if (localType.IsInterface
                && localType.IsGenericType
                && localType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
            ) {
                return localType.GetGenericArguments().First();
            }

            return localType.GetInterfaces()
                .Select(GetEnumerable)
                .FirstOrDefault(result => result != null);
        }

        // Types with an element type, such as int[], return it directly. Otherwise the type and
        // its interfaces are searched for IEnumerable<T>, so List<int> gives int and string gives
        // char.
        if (type.HasElementType)
        {
            return type.GetElementType();
        }

        return GetEnumerable(type) ?? throw new NotSupportedException();
    }

    public static string GetIndexName(this SourceMetadata.Entity entity)
    {
        // Joins the source name and the type hash with two underscores, e.g. Orders__ followed by
        // the hash, so the index name changes whenever the hash does.
        return entity.NameInSource + "__" + IMetadataTypeBuilder.GetDynamicTypeHash(entity);
    }
}
