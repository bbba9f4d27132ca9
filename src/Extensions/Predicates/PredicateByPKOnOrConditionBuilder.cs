/*
 * Builds a predicate that selects entities whose primary key matches any of a given set of key
 * values, plus one string id per key value. The constructor only stores the key metadata, value
 * dictionaries, entity type and lambda parameter. Build must run before WhereExpression and Ids
 * are read, since both stay null until then. Each key value is a dictionary from key property name
 * to value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Briraria.Platform.Search.Indexer.Services.Components.Metadata;
using Briraria.Platform.Storage.Extensions;

namespace Briraria.Platform.Search.Indexer.Services.Extensions.Predicates;

internal class PredicateByPKOnOrConditionBuilder
    : IPredicateByPKBuilder
{
    private BinaryExpression _whereExpression;
    private IEnumerable<string> _ids;
    private IReadOnlyCollection<SourceMetadata.Property> _keys;
    private IEnumerable<IDictionary<string, object>> _idCollection;
    private Type _type;
    private ParameterExpression _parameter;

    public BinaryExpression WhereExpression => _whereExpression;

    public IEnumerable<string> Ids => _ids;


    public PredicateByPKOnOrConditionBuilder(IReadOnlyCollection<SourceMetadata.Property> keys, IEnumerable<IDictionary<string, object>> idCollection, Type type, ParameterExpression parameter)
    {
        _keys         = keys;
        _idCollection = idCollection;
        _type         = type;
        _parameter    = parameter;
    }

    public void Build()
    {
        var expressions = new List<Expression>();
        var tempIds     = new List<string>();

        // The key count picks the shape: zero keys is rejected, one key gives a single equality
        // per value, and several keys give an AND of equalities per value.
        switch (_keys.Count)
        {
            case 0:
                throw new NotSupportedException();
            case 1:
                foreach (var keyValue in _idCollection)
                {
                    var singleKey       = _keys.Single().Name;
                    var keyProperty    = _type.GetProperty(singleKey) ?? throw new ArgumentNullException($"{_type.Name}.{singleKey}");
                    // Each dictionary must hold an entry under the key property's name.
                    var idValue        = keyValue[singleKey];

                    // The constant is built against the property's type because Expression.Equal
                    // needs both operands to share a type.
                    var equalExpression = Expression.Equal(
                        Expression.Property(_parameter, keyProperty),
                        ExpressionHelper.GetConvertedConstant(idValue, keyProperty.PropertyType)
                    );
                    expressions.Add(equalExpression);
                    // For a value 42 the id string is "42".
                    tempIds.Add(idValue.ToString());
                }

                _whereExpression = (BinaryExpression)expressions.Or();
                _ids             = tempIds;
                break;
            default:
                if (_idCollection.GetType().GetArrayElementType().IsPrimitive)
                {
                    throw new NotSupportedException();
                }

                foreach (var id in _idCollection)
                {
                    // For keys A and B with values 1 and 7 this yields (x.A == 1) And (x.B == 7).
                    // The null seed lets the first equality stand alone, and Expression.And
                    // evaluates both sides.
                    var compoundKeyExpression = _keys.Select(k =>
                        {
                            var keyName     = k.Name;
                            var keyValue    = id[keyName];
                            var keyProperty = _type.GetProperty(keyName) ?? throw new ArgumentNullException($"{_type.Name}.{keyName}");

                            return Expression.Equal(
                                Expression.Property(_parameter, keyProperty),
                                ExpressionHelper.GetConvertedConstant(keyValue, keyProperty.PropertyType)
                            );
                        })
                        .Aggregate((BinaryExpression)null,
                            (current, equalExpression) =>
                                current == null ? equalExpression : Expression.And(current, equalExpression));

                    expressions.Add(compoundKeyExpression);
                    // Compound ids join the values in key order with ';', giving "1;7" for the
                    // example above.
                    tempIds.Add(string.Join(';', _keys.Select(property => id[property.Name])));
                }

                _whereExpression = (BinaryExpression)expressions.Or();
                _ids             = tempIds.ToArray();
                break;
        }
    }
}
