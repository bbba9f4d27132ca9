/*
 * The common base for queue events: an untyped object id, plus an optional context field name and
 * type id, both null by default.
 */
using System;

namespace Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events
{
    public abstract class BaseQueueEvent
    {
        public object Id { get; set; }
        public string ContextFieldName { get; set; } = null;
        public Guid? TypeId { get; set; } = null;
    }
}
