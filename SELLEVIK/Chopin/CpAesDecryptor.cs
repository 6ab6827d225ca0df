using System;
using System.Collections;
using System.IO;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Opens the game's encrypted data files (master data, Lua packs). The key is not part of
	/// this build, so nothing is decrypted: reading fails with NotSupportedException.
	/// </summary>
	public class CpAesDecryptor
	{
		readonly string path_;

		public CpAesDecryptor(string folder_path, string file_name)
		{
			path_ = folder_path + file_name;
		}

		public bool Exists
		{
			get { return File.Exists(path_); }
		}

		public byte[] Read()
		{
			throw new NotSupportedException("CpAesDecryptor: no key for " + path_);
		}

		/// <summary>
		/// Coroutine form of Read, in steps of block_size bytes.
		/// </summary>
		public IEnumerator Decrypt(int block_size, Action<byte[]> complete_callback, Action<double> progress_callback)
		{
			complete_callback(Read());
			yield break;
		}
	}
}
