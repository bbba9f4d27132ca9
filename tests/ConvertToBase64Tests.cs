/*
 * Tests ConvertToBase64, a stream that Base64-encodes what is written to it. It checks the size
 * limit and its message, binary data passed through byte for byte, and text in a given or detected
 * charset re-encoded to UTF-8 before encoding. Each case writes the input, disposes the converter,
 * and decodes the ASCII output back to bytes for comparison.
 */
using System.Text;

using Briraria.Platform.Search.Indexer.Services.Common;
using Briraria.Platform.Search.Indexer.Services.Properties;

using Xunit;

namespace Briraria.Platform.Search.Indexer.Services.Tests;

public class ConvertToBase64Tests
{
    // Taken from the provider itself, so that the tests don't register it for ConvertToBase64.
    private static readonly Encoding Windows1251 = CodePagesEncodingProvider.Instance.GetEncoding(1251);

    /// <summary>
    /// The converter is disposed before the output is read, so the decoded bytes are everything it
    /// wrote.
    /// </summary>
    private static byte[] Convert(byte[] input, Func<Stream, ConvertToBase64> create)
    {
        var output = new MemoryStream();
        using (var converter = create(output))
        {
            converter.Write(input, 0, input.Length);
        }

        return System.Convert.FromBase64String(Encoding.ASCII.GetString(output.ToArray()));
    }

    [Fact]
    public void InputOverMaxSizeThrowsWithTheLimitInTheMessage()
    {
        // With maxSize 10, a single write of 11 bytes, one byte over the limit, already throws.
        using var converter = new ConvertToBase64(new MemoryStream(), isTextStream: false, maxSize: 10);

        var error = Assert.Throws<ConvertToBase64SizeException>(() => converter.Write(new byte[11], 0, 11));

        // The message is the resource text formatted with the limit, so the number 10 appears in
        // it.
        Assert.Equal(string.Format(Resources.LargeContentError, 10), error.Message);
        Assert.Contains("10", error.Message);
    }

    [Fact]
    public void BinaryPassesThroughUnchanged()
    {
        // The bytes are i*7 truncated to a byte. Since 7 is coprime with 256, every value from 0
        // to 255 appears. The default constructor must neither re-encode nor drop any byte.
        var input = Enumerable.Range(0, 2000).Select(i => (byte)(i * 7)).ToArray();

        Assert.Equal(input, Convert(input, output => new ConvertToBase64(output)));
    }

    [Fact]
    public void GivenEncodingIsReencodedToUtf8()
    {
        var text = string.Concat(Enumerable.Repeat("Съешь же ещё этих мягких французских булок. ", 40));

        // Cyrillic text written as Windows-1251 bytes, with that encoding named, must come back as
        // the same text in UTF-8.
        var result = Convert(Windows1251.GetBytes(text), output => new ConvertToBase64(output, Windows1251));

        Assert.Equal(text, Encoding.UTF8.GetString(result));

        var output = new MemoryStream();
        using (var converter = new ConvertToBase64(output, Windows1251))
        {
            converter.Write(Windows1251.GetBytes("abcd"), 0, 4);
            // Calling Close and then Dispose through using writes the output once. The four ASCII
            // bytes give exactly one padded block.
            converter.Close();
        }
        Assert.Equal("YWJjZA==", Encoding.ASCII.GetString(output.ToArray()));
    }

    [Fact]
    public void DetectedCharsetOfTextStreamIsReencodedToUtf8()
    {
        var latin = "café naïve résumé déjà vu, français très élève";
        var russian = string.Concat(Enumerable.Repeat("Поисковый индексатор читает данные из источника и отправляет их в поисковую систему, чтобы пользователи могли быстро находить нужные документы. ", 26));

        // Latin-1, Windows-1251 and UTF-8 input all go through the same detecting constructor. The
        // UTF-8 case checks that text already in UTF-8 comes back unchanged.
        foreach (var (text, bytes) in new[] { (latin, Encoding.Latin1.GetBytes(latin)), (russian, Windows1251.GetBytes(russian)), (russian, Encoding.UTF8.GetBytes(russian)) })
        {
            var result = Convert(bytes, output => new ConvertToBase64(output, isTextStream: true));

            Assert.Equal(text, Encoding.UTF8.GetString(result));
        }
    }
}
