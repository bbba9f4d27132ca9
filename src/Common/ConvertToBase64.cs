using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;
using System.Text;

using Briraria.Platform.Search.Indexer.Services.Properties;

using Ude;

namespace Briraria.Platform.Search.Indexer.Services.Common
{
	/// <summary>
	/// Write-only stream that turns incoming bytes into Base64 ASCII on the output stream, first
	/// re-encoding text to UTF-8 when needed.
	/// </summary>
	public class ConvertToBase64 : Stream
	{
		private const int CHAR_BUF_SIZE = 1024;
		/// <summary>
		/// 768 is divisible by 3, so each full chunk encodes to Base64 with no padding; 768 bytes
		/// give 1024 characters.
		/// </summary>
		private const int MAX_CHUNK_SIZE = 768;
		private static readonly Encoding Utf8Encoding = new UTF8Encoding(true, true);
		private readonly Encoder DefaultEncoder = Utf8Encoding.GetEncoder();

		private readonly char[] _charBuf = ArrayPool<char>.Shared.Rent(CHAR_BUF_SIZE * 2);
		private readonly byte[] _byteBuf = ArrayPool<byte>.Shared.Rent(MAX_CHUNK_SIZE);
		private readonly byte[] _byteBufConverted = ArrayPool<byte>.Shared.Rent(CHAR_BUF_SIZE * 2);
		/// <summary>
		/// Room for 768 bytes re-encoded to UTF-8 plus up to 2 carried-over bytes; this relies on
		/// the UTF-8 output of a chunk staying within 1152 bytes.
		/// </summary>
		private readonly byte[] _encodedByteBuf = ArrayPool<byte>.Shared.Rent((int)(MAX_CHUNK_SIZE * 1.5));

		private readonly Stream _response;
		private readonly bool _isTextStream;
		private Decoder _decoder;
		private readonly long _maxSize;

		/// <summary>
		///     Размер данных (необходим для случаев, когда для одного файла необходима конвертация
		///     в несколько проходов)
		/// </summary>
		private int _tailLength;
		private bool? _needDecode;

		/// <summary>
		///     Количество байтов в буфере раскодированной строки, не попавщих в расчет при кодировании - необходим для случаев,
		///     когда конвертируемый файл больше буфера на отдачу - его сложно поделить строго на целое количество символов Base64,
		///     при этом все они корректны и при ходе в базу все равно сформируют корректную запись
		/// </summary>
		private int _remainderEncoded; 
		private bool _closed;

		static ConvertToBase64()
		{
			// Code pages such as windows-1251 and windows-1252, which the detector reports, are
			// known to Encoding.GetEncoding only through this provider.
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		}

		/// <summary>
		/// When an encoding is given, the input is always decoded with it and re-encoded to UTF-8.
		/// </summary>
		public ConvertToBase64(Stream output, Encoding encoding = null, long maxSize = 0)
		{
			_response = output;
			_decoder = encoding?.GetDecoder();
			_maxSize = maxSize;
		}

		/// <summary>
		/// For a text stream the charset is detected from the first buffered chunk.
		/// </summary>
		public ConvertToBase64(Stream output, bool isTextStream, long maxSize = 0)
		{
			_response = output;
			_isTextStream = isTextStream;
			_maxSize = maxSize;
		}

		public override bool CanRead => false;

		public override bool CanSeek => false;

		public override bool CanWrite => true;

		public override void Flush() => _response.Flush();

		public override long Length => _response.Length;

		public override long Position
		{
			get => _response.Position;
			set => _response.Position = value;
		}

		public long TotalLength { get; private set; }

		/// <summary>
		/// Decided once, on the first chunk: a given decoder wins, then a detected charset other
		/// than UTF-8; otherwise bytes pass through unchanged.
		/// </summary>
		private bool NeedDecode
		{
			get
			{
				if (_needDecode.HasValue)
				{
					return _needDecode.Value;
				}

				if (_decoder != null)
				{
					_needDecode = true;
					return _needDecode.Value;
				}

				if (_isTextStream)
				{
					var detector = new CharsetDetector();
					// Detection sees only the first chunk, so at most 768 bytes, or fewer for a
					// short file written and closed at once.
					detector.Feed(_byteBuf, 0, _tailLength);
					detector.DataEnd();
					if (detector.Charset != null && detector.Charset != "UTF-8")
					{
						_decoder = Encoding.GetEncoding(detector.Charset).GetDecoder();
						_needDecode = true;
						return _needDecode.Value;
					}
				}

				_needDecode = false;
				return _needDecode.Value;
			}
		}

		public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();

		public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

		public override void SetLength(long value) => throw new NotSupportedException();

		public override void Write(byte[] buffer, int offset, int count)
		{
            // The running total is counted before any limit check, so the limit applies to the
            // input bytes, not to the Base64 output.
            TotalLength += count;
			
            // A maxSize of 0 or less turns the limit off.
            if (_maxSize > 0 && TotalLength > _maxSize)
			{
                throw new ConvertToBase64SizeException(string.Format(Resources.LargeContentError, _maxSize));
			}

			var bufferIndex = 0;

			while (bufferIndex < count)
			{
				// Chunks are filled to exactly 768 bytes and only then flushed, so Base64 padding
				// can appear only at the final flush.
				var cnt = Math.Min(count - bufferIndex, MAX_CHUNK_SIZE - _tailLength);

				Array.Copy(buffer, offset + bufferIndex, _byteBuf, _tailLength, cnt);

				bufferIndex += cnt;
				_tailLength += cnt;

				if (_tailLength == MAX_CHUNK_SIZE)
				{
					WriteChunk();
				}
			}
		}

		/// <summary>
		///     Сброс буфера в поток с правильным кодированием, если указан кодировщик - иначе просто кодировщик Base64
		/// </summary>
		/// <param name="lastIteration">Признак последнего прохода, т.е. последней отдачи в поток ответа</param>
		private void WriteChunk(bool lastIteration = false)
		{
			if (NeedDecode)
			{
				// Bytes of a multibyte character cut at a chunk border are kept by the decoder and
				// finish on the next chunk.
				var charCount = _decoder.GetChars(_byteBuf, 0, _tailLength, _charBuf, 0);

				// New UTF-8 bytes go after the remainder from the previous chunk that was not yet
				// encoded.
				var bytesCount = DefaultEncoder.GetBytes(_charBuf, 0, charCount, _encodedByteBuf, _remainderEncoded, true);
				bytesCount += _remainderEncoded;

				// Only a multiple of 3 bytes is encoded mid-stream, so no padding appears inside
				// the output; for example 1000 bytes encode 999 and carry 1.
				_remainderEncoded = (bytesCount % 3);

				if (!lastIteration)
				{
					bytesCount -= _remainderEncoded;
				}
								
				var charsResultCount = Convert.ToBase64CharArray(_encodedByteBuf, 0, bytesCount, _charBuf, 0);
				var result = Encoding.ASCII.GetBytes(_charBuf, 0, charsResultCount, _byteBufConverted, 0);

				_response.Write(_byteBufConverted, 0, result);

				if (!lastIteration)
				{
					// The carried-over bytes are moved to the front of the buffer for the next
					// chunk.
					Array.Copy(_encodedByteBuf, bytesCount, _encodedByteBuf, 0, _remainderEncoded);
				}
			}
			else
			{
				var charsResultCount = Convert.ToBase64CharArray(_byteBuf, 0, _tailLength, _charBuf, 0);
				var result = Encoding.ASCII.GetBytes(_charBuf, 0, charsResultCount, _byteBufConverted, 0);
				
				_response.Write(_byteBufConverted, 0, result);
			}

			// The chunk buffer is reused from the start for the next input.
			_tailLength = 0;
		}

		public override void Close()
		{
			// A using block after an explicit Close calls Close again; the stream is closed once.
			if (_closed)
			{
				return;
			}
			_closed = true;

			try
			{
				// Flushes the remaining bytes and the UTF-8 remainder with padding; errors are
				// only traced so the stream still closes.
				WriteChunk(true);
			}
			catch (Exception e)
			{
				// Костыль. Иногда (видимо, при формировании больших данных) упонает TCP-соединение после отправки очередной порции данных. 
				// Исключение приложением перехватывается здесь, запись в лог для последующего разбора.
				Trace.WriteLine("Возникла ошибка при закрытии потока конвертации данных в формат Base64." + e.Message);
				Trace.WriteLine(e.Message);
			}
			finally
			{
				base.Close();
			}			
		}

		/// <summary>
		/// Pooled buffers go back to the shared pool here; they must not be used after disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			ArrayPool<byte>.Shared.Return(_byteBuf);
			ArrayPool<char>.Shared.Return(_charBuf);
			ArrayPool<byte>.Shared.Return(_byteBufConverted);
			ArrayPool<byte>.Shared.Return(_encodedByteBuf);
			base.Dispose(disposing);
		}
	}
}
