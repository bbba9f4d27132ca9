/*
 * Adds nothing to BaseQueueEvent; only its type sets it apart.
 */
namespace Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events
{
    public class UpdateEvent : BaseQueueEvent
    {
    }
}
