/*
 * A command-line demo. It prints the engine query parsed from the first argument, then the Base64
 * text of the file named by the second. Exit code 2 means too few arguments, and 1 means a query
 * the parser rejects.
 */
using System.Text;

using Briraria.Platform.Search.Indexer.Services.Common;
using Briraria.Platform.Search.Indexer.Services.Components.SearchQueryParser;
using Briraria.Platform.Search.Indexer.Services.Example;

// Usage: dotnet run --project example -- "<query>" <file>
if (args.Length < 2)
{
    Console.Error.WriteLine("usage: example \"<query>\" <file>");
    return 2;
}

try
{
    Console.WriteLine(new ExampleSearchQueryParser().Parse(args[0]));
}
catch (SearchQueryParserException e)
{
    Console.Error.WriteLine(e.Message);
    return 1;
}

var output = new MemoryStream();
// The output is read only after both using blocks have closed, so the converter has written
// everything it holds.
using (var base64 = new ConvertToBase64(output, isTextStream: true))
using (var file = File.OpenRead(args[1]))
{
    file.CopyTo(base64);
}

Console.WriteLine(Encoding.ASCII.GetString(output.ToArray()));
return 0;
