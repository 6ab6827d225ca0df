// Stand-in for DotNetZip's Ionic.Zip reading side (ZipInputStream, ZipEntry), handing the work to
// System.IO.Compression.ZipArchive.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Ionic.Zip
{
	public class ZipEntry
	{
		public string FileName { get; internal set; }
		public long CompressedSize { get; internal set; }
		public long UncompressedSize { get; internal set; }
		public bool IsDirectory { get { return FileName.EndsWith("/"); } }
	}

	// Reads the entries of a zip file one after another: GetNextEntry moves to the next entry,
	// Read gives its uncompressed bytes. Length is the length of the zip file.
	public class ZipInputStream : Stream
	{
		readonly FileStream file_;
		readonly ZipArchive archive_;
		readonly IEnumerator<ZipArchiveEntry> entries_;
		Stream current_;

		public ZipInputStream(string fileName)
		{
			file_ = File.OpenRead(fileName);
			archive_ = new ZipArchive(file_, ZipArchiveMode.Read);
			entries_ = archive_.Entries.GetEnumerator();
		}

		public ZipEntry GetNextEntry()
		{
			if (current_ != null) { current_.Dispose(); current_ = null; }
			if (!entries_.MoveNext()) return null;
			ZipArchiveEntry e = entries_.Current;
			current_ = e.Open();
			return new ZipEntry { FileName = e.FullName, CompressedSize = e.CompressedLength, UncompressedSize = e.Length };
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return current_ == null ? 0 : current_.Read(buffer, offset, count);
		}

		public override long Length { get { return file_.Length; } }
		public override bool CanRead { get { return true; } }
		/// <summary>
		/// CanSeek is false here, and Seek and the Position setter throw; DotNetZip's
		/// ZipInputStream can seek whenever its underlying stream can.
		/// </summary>
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return false; } }
		public override long Position { get { return file_.Position; } set { throw new NotSupportedException(); } }
		public override void Flush() {}
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (current_ != null) current_.Dispose();
				archive_.Dispose();
				file_.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
