using System.IO;
using System.IO.Compression;

namespace GameUtils {
public static class CompressionUtils {

	/// <summary>
	/// The bytes packed as a gzip stream, as save games and their map textures are written.
	/// </summary>
	public static byte[] CompressGzip(byte[] data) {
		using (MemoryStream output = new MemoryStream()) {
			using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress)) {
				gzip.Write(data, 0, data.Length);
			}
			return output.ToArray();
		}
	}

	/// <summary>
	/// The bytes unpacked from a gzip stream made by CompressGzip.
	/// </summary>
	public static byte[] DecompressGzip(byte[] data) {
		using (MemoryStream input = new MemoryStream(data))
		using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
		using (MemoryStream output = new MemoryStream()) {
			gzip.CopyTo(output);
			return output.ToArray();
		}
	}
}
}
