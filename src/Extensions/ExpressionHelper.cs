/*
 * Builds LINQ expression trees from the indexer's source metadata. It keeps cached lambda
 * parameters per type, builds member-init projections that copy an entity's listed properties into
 * a target type, wraps values as typed constants and builds a key-match filter.
 * GetWhereIdExpression turns id events of several shapes into one key-name-to-value dictionary per
 * id, then passes them to a predicate builder that returns the where expression and the ids. The
 * parameter cache is static and shared by every caller.
 */
using Briraria.Platform.Search.Indexer.Services.Components.Metadata;
using Briraria.Platform.Search.Indexer.Services.Extensions.Predicates;
using Briraria.Platform.Storage;
using Briraria.Platform.Storage.EntityFrameworkCore.TvpOperations;
using Briraria.Platform.Storage.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NSpecifications;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using Microsoft.CSharp.RuntimeBinder;

namespace Briraria.Platform.Search.Indexer.Services.Extensions
{
	public static class ExpressionHelper
	{
		/// <summary>
		/// Shared by all calls, so a given type always maps to the same ParameterExpression
		/// instance, and trees built by separate calls can share it.
		/// </summary>
		private static readonly IDictionary<Type, ParameterExpression> Parameters = new ConcurrentDictionary<Type, ParameterExpression>();

		private static readonly object CreateParameterLocker = new object();
		public static ParameterExpression GetExpressionParameter(Type type)
		{
			if (!Parameters.TryGetValue(type, out var parameter))
			{
				// The lookup is repeated under the lock because another thread may have added the
				// type in the meantime. The Add below goes through IDictionary, which throws on an
				// existing key.
				lock (CreateParameterLocker)
				{
					if (!Parameters.TryGetValue(type, out parameter))
					{
                        // For example, a type named OrderLine gets a parameter named "_orderline".
                        parameter = Expression.Parameter(type, "_" + type.Name.ToLower());

                        Parameters.Add(type, parameter);
					}
				}
			}

			return parameter;
		}

        /// <summary>
        /// Produces new type { Member = (MemberType)parameter.Prop, ... } for the entity's metadata
        /// properties. The target member is found by each property's GetName and the source member
        /// is read by its Name. With requireAllEntityProps false, properties whose GetName is not a
        /// public field or property of type are skipped; with true, none are skipped. Bindings end
        /// up ordered custom, entity, primitive, because each later step prepends with Concat.
        /// </summary>
        public static MemberInitExpression GetDynamicTypeSelectExpression(SourceMetadata metadata, SourceMetadata.Entity entity, 
			Type type, Type entityType, Expression parameter, bool requireAllEntityProps = true)
        {
            string[] fieldsNames =
                type.GetFields().Select(t => t.Name)
                    .Concat(type.GetProperties().Select(p => p.Name))
                    .Distinct().ToArray();

            Spec<SourceMetadata.Property> where = new Spec<SourceMetadata.Property>(p => requireAllEntityProps || fieldsNames.Contains(p.GetName));

            // Primitive values are copied through a Convert to the target member type, so an int
            // source can fill a long member.
            IEnumerable<MemberBinding> bindings = entity.Properties
				.Where(p => p.Type == SourceMetadata.PropertyType.Primitive)
				.Where(where)
				.Select(p =>
                {
                    var (memberInfo, memberType) = type.GetPropertyOrField(p.GetName);
                    return Expression.Bind(memberInfo, Expression.Convert(Expression.PropertyOrField(parameter, p.Name), memberType));
				});

            // Non-custom entity properties are converted whole, like primitives. Custom ones are
            // projected recursively using the child entity found by EntityParams.Name, which must
            // match exactly one entity. GetFieldsInsteadEntity throws NotSupportedException.
            bindings = entity.Properties
				.Where(p => p.Type == SourceMetadata.PropertyType.Entity)
				.Where(where)
				.Select(p =>
                {
                    var (memberInfo, memberType) = type.GetPropertyOrField(p.GetName);
                    if (p.EntityParams.GetFieldsInsteadEntity)
                        throw new NotSupportedException();

                    if(!p.EntityParams.Custom)
                        return Expression.Bind(memberInfo, Expression.Convert(Expression.PropertyOrField(parameter, p.Name), memberType));

                    SourceMetadata.Entity childMetadata = metadata.Entities.Single(e => e.Name == p.EntityParams.Name);

                    // The source type is read from entityType, not from parameter; a missing
                    // property throws.
                    Type sourcePropertyType = entityType.GetProperty(p.Name)?.PropertyType
                        ?? throw new NotSupportedException();

                    Expression expression;
                    // An array member becomes Enumerable.Select(parameter.Prop, x => new Element {
                    // ... }).ToArray(), with x taken from the parameter cache for the source
                    // element type. A single member nests the child projection directly over
                    // parameter.Prop. Nested projections use the default requireAllEntityProps of
                    // true.
                    if (p.IsArray)
                    {
                        Type sourceElementType = sourcePropertyType.GetArrayElementType();
                        Type memberElementType = memberType.GetArrayElementType();
                        ParameterExpression parameterExpression = GetExpressionParameter(sourceElementType);
                        MemberInitExpression selectExpression = GetDynamicTypeSelectExpression(metadata, childMetadata, 
	                        memberElementType, sourceElementType, parameterExpression);
	                    MethodCallExpression selectMethodCall = Expression.Call(typeof(Enumerable), "Select", 
		                    new Type[] { sourceElementType, memberElementType },
                            Expression.PropertyOrField(parameter, p.Name),
                            Expression.Lambda(selectExpression, parameterExpression));
                        expression = Expression.Call(typeof(Enumerable), "ToArray", new Type[] { memberElementType }, selectMethodCall);
                    }
                    else
                        expression = GetDynamicTypeSelectExpression(metadata, childMetadata, memberType, sourcePropertyType, 
	                        Expression.PropertyOrField(parameter, p.Name));
                    
                    return Expression.Bind(memberInfo, expression);
				})
                .Concat(bindings);

            // Custom properties get default(memberType), for example null for a reference type or
            // 0 for an int, because no source value is read for them.
            bindings = entity.Properties
                .Where(where & new Spec<SourceMetadata.Property>(p => p.Type == SourceMetadata.PropertyType.Custom))
                .Select(p =>
                {
                    var (memberInfo, memberType) = type.GetPropertyOrField(p.GetName);
                    return Expression.Bind(memberInfo, Expression.Default(memberType));
                })
                .Concat(bindings);
            
			// The binding sequences are lazy, so every lambda above, along with any exception it
			// throws, runs here inside ToArray. The target type needs a public parameterless
			// constructor.
			return Expression.MemberInit(Expression.New(type.GetConstructor(Type.EmptyTypes) ?? throw new NullReferenceException()), 
				bindings.ToArray());
		}

        public static Expression GetConvertedConstant(object value, Type type)
        {
            // ChangeType targets the underlying type, so for example a long 5 becomes an int 5 for
            // an int? key, and the result is then cast to the key type, nullable or not.
            value = Convert.ChangeType(value, type.UnwrapNullableType());
            return Expression.Convert(GetConstant(value), type);
        }

		/// <summary>
		/// Wraps the value in an anonymous object and reads its Value property. The tree therefore
		/// holds a member read over a constant, the same shape a captured local gives inside a
		/// lambda. The result's type is object, which is why GetConvertedConstant adds a Convert to
		/// the key type.
		/// </summary>
		public static MemberExpression GetConstant(object value)
		{
			return Expression.PropertyOrField(Expression.Constant(new { Value = value }), "Value");
		}
        
        /// <summary>
        /// Normalizes idEvents into one dictionary per id, mapping key names to values, then builds
        /// a filter over parameter that matches those keys. Events are handled in groups by runtime
        /// type, and a null element fails in GetType. Returns the builder's where expression and
        /// its Ids as an array.
        /// </summary>
        public static (BinaryExpression, string[]) GetWhereIdExpression(Type type, object[] idEvents, IReadOnlyCollection<SourceMetadata.Property> keys, ParameterExpression parameter, IDbContext context = null)
        {
            type = type ?? throw new ArgumentNullException(nameof(type));
            idEvents = idEvents ?? throw new ArgumentNullException(nameof(idEvents));

            var ids = new List<IDictionary<string, object>>();

            foreach (IGrouping<Type, object> group in idEvents.GroupBy(o => o.GetType()))
            {
                Type idEventType = group.Key;

                // Compound object[] ids are matched to keys by position. For example, keys
                // (OrderId, LineNo) and new object[] { 5, 2 } give { OrderId: 5, LineNo: 2 }.
                // Other array types and wrong lengths throw.
                if (idEventType.IsArray)
                {
                    if (idEventType != typeof(object[]))
                        throw new NotSupportedException();

                    foreach (object id in group)
                    {
                        object[] compoundId = id as object[];
                        if (compoundId.Length != keys.Count)
                            throw new ArgumentOutOfRangeException();

                        ExpandoObject idObject = new ExpandoObject();

                        int position = 0;
                        foreach (SourceMetadata.Property k in keys)
                        {
                            ((IDictionary<string, object>)idObject)[k.Name] = compoundId[position];
                            position++;
                        }

                        ids.Add(idObject);
                    }
                }
                else if (idEventType == typeof(string))
                {
                    foreach (object id in group)
                    {
                        string compoundId = id as string;

                        try
                        {
                            // A JSON object string becomes a dictionary. Any other string, such as
                            // a plain "42", fails the parse and falls back to converting it
                            // to the single key's type.
                            ids.Add(JsonConvert.DeserializeObject<ExpandoObject>(compoundId));
                        }
                        catch
                        {
                            // The fallback applies only to a single key; with more keys, the JSON
                            // parse error is rethrown.
                            if (keys.Count != 1)
                                throw;

                            // The key's type comes from the entity property, and the text is
                            // converted to it using the invariant culture.
                            Type keyType = type.GetProperty(keys.Single().Name)?.PropertyType;

                            if (keyType == null)
                                throw new ArgumentOutOfRangeException();

                            ExpandoObject idObject = new ExpandoObject();

                            IDictionary<string, object> dictionaryIdObject = idObject;
                            dictionaryIdObject[keys.Single().Name] = TypeDescriptor.GetConverter(keyType)
	                            .ConvertFromInvariantString(compoundId);

                            ids.Add(idObject);
                        }
                    }
                }
                else if (idEventType.IsPrimitive)
                {
                    // Primitive ids need a single key. Each one is turned into text and converted
                    // back to the key property's type, so a long 7 becomes an int 7 for an int
                    // key.
                    if (keys.Count != 1)
                        throw new ArgumentOutOfRangeException();

                    Type keyType = type.GetProperty(keys.Single().Name)?.PropertyType;

                    if (keyType == null)
                        throw new ArgumentOutOfRangeException();
                
                    foreach (object id in group)
                    {
                        ExpandoObject idObject = new ExpandoObject();

                        IDictionary<string, object> dictionaryIdObject = idObject;
                        dictionaryIdObject[keys.Single().Name] = TypeDescriptor.GetConverter(keyType).ConvertFromInvariantString(id.ToString());

                        ids.Add(idObject);
                    }
                }
                else if (idEventType == typeof(JsonElement))
                {
                    // The element's JSON text is parsed with Newtonsoft. Values keep the types the
                    // parser gives them, such as long for integers, and are not converted to the
                    // key types here.
                    ids.AddRange(group.Select(idEvent => (IDictionary<string, object>)JsonConvert.DeserializeObject<ExpandoObject>(idEvent.ToString())));
                }
                else if (idEventType == typeof(JObject))
                {
                    foreach (object id in group)
                    {
                        dynamic idObject = new ExpandoObject();

                        // Each JObject property must name a property of type, and its value is
                        // converted to that property's type. An unknown name throws, with the name
                        // as the parameter.
                        foreach ((string key, JToken value) in (JObject) id)
                        {
                            Type jtokenType = type.GetProperty(key)?.PropertyType;
                            if (jtokenType == null)
                                throw new ArgumentOutOfRangeException(key);

                            (idObject as IDictionary<string, object>)[key] = value?.ToObject(jtokenType);
                        }

                        ids.Add(idObject);
                    }
                }
                else if (idEventType == typeof(ExpandoObject))
                {
                    foreach (object id in group)
                    {
                        ids.Add((IDictionary<string, object>)id);
                    }
                }
                else
                {
                    // Any other object, such as an anonymous new { Id = 5 }, contributes all its
                    // public properties and fields.
                    foreach (object id in group)
                    {
                        ExpandoObject idObject = new ExpandoObject();

                        foreach (var property in idEventType.GetProperties())
                        {
                            ((IDictionary<string, object>)idObject)[property.Name] = property.GetValue(id);
                        }

                        foreach (var field in idEventType.GetFields())
                        {
                            ((IDictionary<string, object>)idObject)[field.Name] = field.GetValue(id);
                        }

                        ids.Add(idObject);
                    }
                }
            }

            // Every id must carry exactly as many entries as there are keys; only the count is
            // compared here.
            if (ids.Any(id => id.Keys.Count != keys.Count))
                throw new NotSupportedException();

            IPredicateByPKBuilder operation;
            // With a context and at least one key, the TVP builder is created for a KeyRecord of
            // the key property types. Otherwise, including when there are no keys, the
            // OR-condition builder is used.
            if (context != null && keys.Count > 0)
            {
                IEnumerable<string> keyNames = keys.Select(x => x.Name);
                List<PropertyInfo> propertyInfos = new List<PropertyInfo>();

                foreach (string name in keyNames)
                {
                    propertyInfos.Add(
	                    type.GetProperty(name) ?? throw new ArgumentNullException($"{type.Name}.{name}"));
                }

                // Nullable key types are unwrapped, so keys int? and Guid give KeyRecord<int,
                // Guid>.
                Type keyRecordType = GetKeyRecordType(propertyInfos.Select(x => x.PropertyType.UnwrapNullableType()).ToArray());

                // The constructor is found at run time, so the arguments must match in this order:
                // key names, key properties, ids, parameter, context.
                operation = (IPredicateByPKBuilder)Activator.CreateInstance(
	                typeof(PredicateByPKOnTVPConditionBuilder<>).MakeGenericType(keyRecordType),
                    keyNames.ToArray(), propertyInfos.ToArray(), ids, parameter, context);
            }
            else
            {
                operation = new PredicateByPKOnOrConditionBuilder(keys, ids, type, parameter);
            }

            operation.Build();

            BinaryExpression whereExpression = operation.WhereExpression;
            IEnumerable<string> idsToReIndex = operation.Ids;

            return (whereExpression, idsToReIndex.ToArray());
        }

        /// <summary>
        /// Picks the KeyRecord generic whose arity matches one to four key types and closes it over
        /// them; any other count throws ArgumentOutOfRangeException.
        /// </summary>
        private static Type GetKeyRecordType(params Type[] argTypes)
        {
            Type genericType;
            switch (argTypes.Count())
            {
                case 1:
                    genericType = typeof(KeyRecord<>);
                    break;
                case 2:
                    genericType = typeof(KeyRecord<,>);
                    break;
                case 3:
                    genericType = typeof(KeyRecord<,,>);
                    break;
                case 4:
                    genericType = typeof(KeyRecord<,,,>);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return genericType.MakeGenericType(argTypes);
        }
	}
}
