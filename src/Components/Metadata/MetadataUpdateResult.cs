/*
 * Describes how one metadata refresh changed the indexed entities: the entity arrays grouped by
 * kind of change, plus the new and the old metadata.
 */
namespace Briraria.Platform.Search.Indexer.Services.Components.Metadata;

public class MetadataUpdateResult
{
    public SourceMetadata.Entity[] Unchanged { get; set; }
    public SourceMetadata.Entity[] Updated { get; set; }
    public SourceMetadata.Entity[] Removed { get; set; }
    public SourceMetadata.Entity[] Added { get; set; }
    public SourceMetadata NewMetadata { get; set; }
    public SourceMetadata OldMedatada { get; set; }

    /// <summary>
    /// Null arrays count as empty, and Unchanged entities alone never mark the metadata as updated.
    /// </summary>
    public bool IsMetadataUpdated => (Updated != null && Updated.Any()) || (Removed != null && Removed.Any()) ||
                                     (Added != null && Added.Any());
}
