/*
 * Plain exception type with the usual empty, message, and message-plus-inner-exception
 * constructors, each passing straight to Exception.
 */
using System;

namespace Briraria.Platform.Search.Indexer.Services.Components;

public class IndexedSearchException
    : Exception
{
    public IndexedSearchException()
    { }
    public IndexedSearchException(string message)
        : base(message)
    { }
    public IndexedSearchException(string message, Exception innerException)
        : base(message, innerException)
    { }
}
