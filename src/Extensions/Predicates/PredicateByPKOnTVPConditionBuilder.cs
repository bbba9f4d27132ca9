/*
 * Builds a primary-key predicate that matches entities against a set of key records instead of a
 * chain of OR comparisons. Build first turns each value dictionary into a TFtRecord through a
 * key-record factory over the key properties, and collects one id string per dictionary. It then
 * wraps the records in a queryable from the context and tests entities with Any over it.
 * WhereExpression and Ids are null until Build runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Briraria.Platform.Storage;
using Briraria.Platform.Storage.EntityFrameworkCore.TvpOperations;
using Briraria.Platform.Storage.EntityFrameworkCore.TvpOperations.Extensions;
using Briraria.Platform.Storage.Extensions;
using System.Linq.Expressions;

namespace Briraria.Platform.Search.Indexer.Services.Extensions.Predicates;

internal class PredicateByPKOnTVPConditionBuilder<TFtRecord>
    : IPredicateByPKBuilder
    where TFtRecord : class, IKeyRecord
{
    private readonly string[] _keyNames;
    private readonly PropertyInfo[] _properties;
    private readonly List<IDictionary<string, object>> _idCollection;
    private readonly ParameterExpression _parameter;
    private readonly IDbContext _context;
    private BinaryExpression _expression;
    private IEnumerable<string> _values;

    public PredicateByPKOnTVPConditionBuilder(
        string[] keyNames,
        PropertyInfo[] properties,
        List<IDictionary<string, object>> idCollection,
        ParameterExpression parameter,
        IDbContext context
    )
    {
        _keyNames     = keyNames;
        _properties   = properties;
        _idCollection = idCollection;
        _parameter    = parameter;
        _context      = context;
    }

    public BinaryExpression WhereExpression => _expression;

    public IEnumerable<string> Ids => _values;

    public void Build()
    {
        var (keyRecords, values) = CalculateKeyRecordsAndIdValues();

        _values = values;
        _expression = CalculateExpression(keyRecords);
    }

    private (IEnumerable<TFtRecord> KeyRecords, IEnumerable<string> IdValues) CalculateKeyRecordsAndIdValues()
    {
        var keyRecordFactory = _properties.GetKeyRecordFactory<TFtRecord>(false);
        var keyRecords       = new List<TFtRecord>();
        var keys             = new List<string>();

        foreach (var keyValue in _idCollection)
        {
            var keyParams = new List<object>();

            foreach (var keyName in _keyNames)
            {
                // Values are taken in _keyNames order, which fixes the positional order of the
                // record's items.
                var value = keyValue[keyName];
                keyParams.Add(value);
            }

            var keyRecord = keyRecordFactory.CreateKeyRecord(keyParams.ToArray());

            keyRecords.Add(keyRecord);
            // A single key gives the value's ToString, and a compound key gives the values joined
            // by ';', so (5, "a") gives "5;a".
            keys.Add(_keyNames.Length == 1 ? keyParams.Single().ToString() : string.Join(';', keyParams));
        }

        return (keyRecords, keys);
    }

    private BinaryExpression CalculateExpression(IEnumerable<TFtRecord> keyRecords)
    {
        var ftRecordQuery           = _context.AsQueryable(keyRecords);
        var ftParameter             = Expression.Parameter(typeof(TFtRecord));
        BinaryExpression expression = null;

        // Property i is compared with record member Item{i+1}, so _properties must follow the same
        // order as _keyNames; for example, the first property pairs with Item1.
        for (var i = 0; i < _properties.Length; i++)
        {
            var property   = _properties[i];
            var memberExpr = Expression.Property(_parameter, property);
            // Nullable properties are compared through Value, so an int? column is compared as
            // int, because Expression.Equal requires matching operand types.
            var valueExpr  = memberExpr.Type.IsNullable() ? Expression.Property(memberExpr, nameof(Nullable<int>.Value)) : memberExpr;
            var itemExpr   = Expression.Property(ftParameter, $"Item{i + 1}");

            var equalityCompare = Expression.Equal(valueExpr, itemExpr);
            expression = expression == null ? equalityCompare : Expression.AndAlso(expression, equalityCompare);
        }

        var anyPredicate = Expression.Lambda(expression, ftParameter);
        // Any yields a method call, not a BinaryExpression. Comparing it with true gives the
        // BinaryExpression type that WhereExpression exposes, meaning x => records.Any(r => x.K1
        // == r.Item1 && ...).
        var whereExpression = Expression.Equal(
            Expression.Call(typeof(Queryable), nameof(Queryable.Any), new[] { typeof(TFtRecord) }, ftRecordQuery.Expression, anyPredicate),
            Expression.Constant(true)
        );

        return whereExpression;
    }
}
