/*
 * Converts IndexerStatusDeadLetterEventId to and from JSON of the shape {"Id": {key: "value",
 * ...}, "ContextFieldName": "..."}. Reading always stores Id as a string-keyed dictionary of
 * string values. Writing emits the same shape, so a written value reads back with Id as such a
 * dictionary.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

using Briraria.Platform.Search.Indexer.Services.Components.IndexerStatus;

namespace Briraria.Platform.Search.Indexer.Services.Components.Converters
{
	public class DeadLetterEventIdConverter : JsonConverter<IndexerStatusDeadLetterEventId>
	{
		public override IndexerStatusDeadLetterEventId Read(ref Utf8JsonReader reader, System.Type typeToConvert, JsonSerializerOptions options)
		{
			var result = new IndexerStatusDeadLetterEventId();

			while (reader.Read())
			{
				if (reader.TokenType == JsonTokenType.EndObject)
				{
					break;
				}

				// Any token other than a property name stops reading and returns what has been
				// collected so far.
				if (reader.TokenType != JsonTokenType.PropertyName)
				{
					return result;
				}

				var fieldName = reader.GetString();
				// Moves the reader onto the property's value token, so each case below starts at
				// that value.
				reader.Read();

				switch (fieldName)
				{
					case "Id":
						var idDict = new Dictionary<string, object>();
						while (reader.Read())
						{
							if (reader.TokenType == JsonTokenType.EndObject)
							{
								break;
							}
							var key = reader.GetString();
							reader.Read();
							// Utf8JsonReader.GetString throws for non-string tokens, so every
							// nested Id value must be a JSON string.
							var value = reader.GetString();

							// If a key repeats, TryAdd keeps its first value.
							idDict.TryAdd(key, value);
						}
						result.Id = idDict;
						break;

					case "ContextFieldName":
						result.ContextFieldName = reader.GetString();
						break;
				}
			}

			return result;
		}

		public override void Write(Utf8JsonWriter writer, IndexerStatusDeadLetterEventId value, JsonSerializerOptions options)
		{
			writer.WriteStartObject();

			writer.WritePropertyName(nameof(IndexerStatusDeadLetterEventId.Id));
			writer.WriteStartObject();

			// An Id that is not a string-keyed dictionary is written as an empty object.
			// Dictionary values are written through ToString.
			if (value.Id is IDictionary<string, object> dict)
			{
				foreach (var keyNValue in dict)
				{
					writer.WritePropertyName(keyNValue.Key);
					writer.WriteStringValue(keyNValue.Value.ToString());
				}
			}

			writer.WriteEndObject();

			writer.WritePropertyName(nameof(IndexerStatusDeadLetterEventId.ContextFieldName));
			writer.WriteStringValue(value.ContextFieldName);

			writer.WriteEndObject();
		}
	}
}
