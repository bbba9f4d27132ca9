/*
 * Contract for a data source: implementations list context types paired with an entities name,
 * resolve a context type by that name, and run a caller-built predicate, select expression and
 * parameter, either as an object query or by filling a given item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace Briraria.Platform.Search.Indexer.Services.Components;

public interface IDataConnectorService
{
    IEnumerable<(Type Context, string EntitiesName)> GetContextTypes();

    /// <summary>
    /// The default returns an empty sequence, so implementers need not override it.
    /// </summary>
    IEnumerable<(Type Context, string EntitiesName)> GetImplementationContextTypes()
    {
        return Array.Empty<(Type, string)>();
    }

    Type GetContextType(string entitiesName);

    IQueryable<object> GetObjectsQuery(
        string             entitiesName,
        BinaryExpression   where,
        Expression         select,
        ParameterExpression parameter,
        Type returnType
    );

    Task FillCustomAsync(
        object                  item,
        string                  objectEntitiesName,
        BinaryExpression        where,
        ParameterExpression     parameter,
        CancellationToken cancellationToken
    );
}
