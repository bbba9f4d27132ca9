/*
 * Tests the dead-letter and status page types. It covers how a failed event becomes a
 * DeadLetterEvent and how a retry keeps its history. It also covers how the status entry shows the
 * object type and an id that reads back, and how ErrorHelper builds a 400 problem response from an
 * exception chain.
 */
using System.ComponentModel.DataAnnotations;
using System.Dynamic;
using System.Text.Json;

using Briraria.Platform.Search.Indexer.Services.Components.Crawler.Events;
using Briraria.Platform.Search.Indexer.Services.Components.IndexerStatus;
using Briraria.Platform.Search.Indexer.Services.Extensions;

using Microsoft.AspNetCore.Mvc;

using Xunit;

namespace Briraria.Platform.Search.Indexer.Services.Tests;

public class StatusPageTests
{
    /// <summary>
    /// The Display name is what the status entry shows as the object type.
    /// </summary>
    [Display(Name = "Документ")]
    private class Document
    {
    }

    public class DocKey
    {
        public int Id;
    }

    [Fact]
    public void DeadLetterRetryKeepsItsFirstAppearanceAndTakesTheCount()
    {
        // Wrapping an event copies its Id and ContextFieldName, starts ReceiveCount at 1, and sets
        // FirstAppearance to the current UTC time.
        var failed = new DeadLetterEvent(new UpdateEvent { Id = 5, ContextFieldName = "ctx" }, "first");
        Assert.Equal((5, "ctx", 1, "first"), (failed.Id, failed.ContextFieldName, failed.ReceiveCount, failed.Error));
        Assert.True(DateTime.UtcNow - failed.FirstAppearance < TimeSpan.FromMinutes(1));

        var earlier = new DeadLetterEvent { Id = 5, FirstAppearance = new DateTime(2020, 1, 1) };
        // Building from an earlier dead letter keeps its FirstAppearance and takes the given count
        // and error, while LastAppearance is set anew.
        var retry = new DeadLetterEvent(earlier, "again", 3);

        Assert.Equal((new DateTime(2020, 1, 1), 3, "again"), (retry.FirstAppearance, retry.ReceiveCount, retry.Error));
        Assert.True(retry.LastAppearance > earlier.FirstAppearance);
    }

    [Fact]
    public void StatusDeadLetterShowsTheObjectAndAnIdThatRoundTrips()
    {
        var metadata = SampleMetadata.Read();

        // A key object with a single field shows as that field's value, 7.
        var single = new IndexerStatusDeadLetterEvent(new DeadLetterEvent { Id = new DocKey { Id = 7 } }, typeof(Document), metadata.Entities[0]);
        Assert.Equal(("Документ", 7), (single.ObjectType, single.ObjectId));

        dynamic compound = new ExpandoObject();
        compound.A = 1;
        compound.B = "x";
        // A type without Display gives an empty ObjectType. A compound key shows as its values
        // joined by a semicolon.
        var status = new IndexerStatusDeadLetterEvent(new DeadLetterEvent { Id = compound, ContextFieldName = "ctx", Error = "boom" }, typeof(StatusPageTests), metadata.Entities[0]);
        Assert.Equal(("", "1;x", "boom"), (status.ObjectType, status.ObjectId, status.Error));

        var json = JsonSerializer.Serialize(status.EventId);
        // The serialized id holds each key value as a string, so after reading back, A is "1"
        // rather than 1.
        Assert.Equal("{\"Id\":{\"A\":\"1\",\"B\":\"x\"},\"ContextFieldName\":\"ctx\"}", json);

        var read = JsonSerializer.Deserialize<IndexerStatusDeadLetterEventId>(json);
        Assert.Equal(new Dictionary<string, object> { ["A"] = "1", ["B"] = "x" }, read.Id);
        Assert.Equal("ctx", read.ContextFieldName);
    }

    [Fact]
    public void ProblemDetails400CarriesTheMessagesOfTheExceptionChain()
    {
        // Detail must carry both the outer message and the inner one.
        var error = new InvalidOperationException("outer failure", new ArgumentException("inner cause"));

        var result = ErrorHelper.GetProblemDetails400(error, "InvalidOperation", "Request failed", "/status");

        Assert.Equal(400, result.StatusCode);
        Assert.Contains("application/problem+json", result.ContentTypes);
        var details = Assert.IsType<ProblemDetails>(result.Value);
        Assert.Equal((400, "InvalidOperation", "Request failed", "/status"), (details.Status, details.Type, details.Title, details.Instance));
        Assert.Contains("outer failure", details.Detail);
        Assert.Contains("inner cause", details.Detail);
    }
}
