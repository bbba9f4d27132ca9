/*
 * Thrown by ConvertToBase64.Write once the written total exceeds a positive size limit.
 */
using System;

namespace Briraria.Platform.Search.Indexer.Services.Common
{
    public class ConvertToBase64SizeException : Exception
    {
        public ConvertToBase64SizeException(string message) : base(message)
        {
        }
    }
}
