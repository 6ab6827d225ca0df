// Stand-in for DotNetZip's Ionic.Zlib streams (GZipStream, DeflateStream), handing the work to
// System.IO.Compression.
using System.IO;
using Sys = System.IO.Compression;

namespace Ionic.Zlib
{
	public enum CompressionMode { Compress, Decompress }

	public enum CompressionLevel { Default, BestCompression }

	static class Map
	{
		public static Sys.CompressionMode Mode(CompressionMode mode)
		{
			return mode == CompressionMode.Compress ? Sys.CompressionMode.Compress : Sys.CompressionMode.Decompress;
		}

		public static Sys.CompressionLevel Level(CompressionLevel level)
		{
			return level == CompressionLevel.BestCompression ? Sys.CompressionLevel.SmallestSize : Sys.CompressionLevel.Optimal;
		}
	}

	// Raw deflate (no header).
	public class DeflateStream : Sys.DeflateStream
	{
		public DeflateStream(Stream stream, CompressionMode mode) : base(stream, Map.Mode(mode)) {}

		/// <summary>
		/// Given Decompress, this still builds a compressing stream, because
		/// System.IO.Compression's level constructors always compress. Ionic decompresses in that
		/// case and ignores the level.
		/// </summary>
		public DeflateStream(Stream stream, CompressionMode mode, CompressionLevel level)
			: base(stream, mode == CompressionMode.Compress ? Map.Level(level) : Sys.CompressionLevel.Optimal) {}
	}

	public class GZipStream : Sys.GZipStream
	{
		public GZipStream(Stream stream, CompressionMode mode) : base(stream, Map.Mode(mode)) {}
	}
}
