/*
 * Builds a 400 problem-details ObjectResult from an exception, with the type, title and path given
 * by the caller and the detail text taken from the exception's messages.
 */
using System;
using Briraria.Platform.Search.Indexer.Services.Properties;
using Briraria.Platform.Storage.Extensions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Briraria.Platform.Search.Indexer.Services.Extensions
{
	public static class ErrorHelper
	{
		public static ObjectResult GetProblemDetails400(Exception ex, string exceptionTypeName, string message, 
			string path)
		{
			ObjectResult result = new ObjectResult(new ProblemDetails
			{
				Status = StatusCodes.Status400BadRequest,
				Type = exceptionTypeName,
				Title = message,
				Detail = ex.GetAllMessages(true, false),
				Instance = path
			});

			// Adding this content type limits output formatting to application/problem+json.
			result.ContentTypes.Add("application/problem+json");
			result.StatusCode = StatusCodes.Status400BadRequest;

			return result;
		}
	}
}
