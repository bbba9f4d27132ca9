/*
 * The outcome of a user check. CheckResult starts as true until it is set otherwise, and Message
 * holds free text.
 */
namespace Briraria.Platform.Search.Indexer.Services.Components.Indexer
{
    public class CheckUserResult
    {
        public bool CheckResult { get; set; } = true;
        public string Message { get; set; }
        
        public CheckUserResult()
        {
            
        }
    }
}
