using System.IO;
using System.IO.Compression;

namespace Galnovik.Util
{
	/// <summary>
	/// Inflates a reply sent with "Content-Encoding: deflate". Servers send either a zlib stream
	/// (RFC 1950 header and Adler-32 trailer) or raw deflate (RFC 1951); both are accepted.
	/// </summary>
	public static class ZlibDecoder
	{
		public static MemoryStream Inflate(byte[] data)
		{
			MemoryStream output = new MemoryStream();
			using (Stream input = new MemoryStream(data))
			using (Stream inflater = IsZlibHeader(data) ? (Stream)new ZLibStream(input, CompressionMode.Decompress) : new DeflateStream(input, CompressionMode.Decompress))
			{
				inflater.CopyTo(output);
			}
			output.Position = 0;
			return output;
		}

		// A zlib header: compression method 8 (deflate), window size at most 32K, and the two
		// header bytes taken as a big-endian number are a multiple of 31.
		static bool IsZlibHeader(byte[] data)
		{
			if (data.Length < 2)
				return false;
			int cmf = data[0];
			int flg = data[1];
			return (cmf & 0x0F) == 8 && (cmf >> 4) <= 7 && ((cmf << 8) | flg) % 31 == 0;
		}
	}
}
