/*
 * A shared test fixture: metadata for a root Doc entity with a nested Tag array, parsed with
 * XmlSerializer, plus a row shape and an indexed shape for each entity. The properties cover a
 * renamed field, a blank new name, an explicit search mode, custom and handle types, an entity
 * array, and fields listed in one or two space-separated indexes.
 */
using System.Xml.Serialization;

using Briraria.Platform.Search.Indexer.Services.Components.Metadata;

namespace Briraria.Platform.Search.Indexer.Services.Tests;

/// <summary>
/// A metadata file of two entities, as a host reads it, and the source and indexed types that fit it.
/// </summary>
public static class SampleMetadata
{
    private const string Xml = """
        <SourceMetadata version="1">
          <Entity name="Doc" nameInSource="docs" typeId="6f1c4a52-0b7e-4d39-9a51-3c2e8d7f1a01" isRoot="true">
            <Property name="Id" isPrimaryKey="true" type="primitive" />
            <Property name="Title" newName="Caption" type="primitive" indexes="a b" />
            <Property name="Note" newName=" " type="primitive" />
            <Property name="Mode" type="primitive" indexes="a"><SearchMode>text</SearchMode></Property>
            <Property name="File" type="custom" />
            <Property name="Data" type="custom"><CustomParams customType="System.Int32" /></Property>
            <Property name="Body" type="handle" />
            <Property name="Tags" type="entity" isArray="true"><EntityParams name="Tag" custom="true" /></Property>
          </Entity>
          <Entity name="Tag" nameInSource="tags" typeId="0d9e2b17-5c4f-4e8a-b6d3-7a1f9c0e2b02">
            <Property name="Id" isPrimaryKey="true" type="primitive" />
            <Property name="Label" type="primitive" indexes="b" />
          </Entity>
        </SourceMetadata>
        """;

    /// <summary>
    /// Parses the text again on every call, so a test may change the result without affecting other
    /// tests.
    /// </summary>
    public static SourceMetadata Read()
        => (SourceMetadata)new XmlSerializer(typeof(SourceMetadata)).Deserialize(new StringReader(Xml));

    /// <summary>
    /// Row shape for Doc. It keeps Title under its source name and has no File or Body members.
    /// </summary>
    public class DocRow
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Note { get; set; }
        public string Mode { get; set; }
        public int Data { get; set; }
        public TagRow[] Tags { get; set; }
    }

    public class TagRow
    {
        public int Id { get; set; }
        public string Label { get; set; }
    }

    /// <summary>
    /// Indexed shape as public fields. Title appears as Caption after newName, Id is long while the
    /// row's Id is int, and Tags holds Tag rather than TagRow.
    /// </summary>
    public class Doc
    {
        public long Id;
        public string Caption;
        public string Note;
        public string Mode;
        public object File;
        public int Data;
        public object Body;
        public Tag[] Tags;
    }

    public class Tag
    {
        public int Id;
        public string Label;
    }
}
