/*
 * Packs a string as GZip-compressed UTF-8 bytes and unpacks such bytes back into the same text.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

public static class CompressionExtensions
{
	public static byte[] CompressStringToBytes(string text)
	{
		byte[] raw = Encoding.UTF8.GetBytes(text);
		using (MemoryStream output = new MemoryStream())
		{
			using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
			{
				gzip.Write(raw, 0, raw.Length);
			}
			// Read only after the GZip stream is disposed, which writes its final block and footer
			// into output.
			return output.ToArray();
		}
	}

	public static string DecompressStringFromBytes(byte[] bytes)
	{
		using (MemoryStream input = new MemoryStream(bytes))
		using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
		using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
		{
			return reader.ReadToEnd();
		}
	}
}
