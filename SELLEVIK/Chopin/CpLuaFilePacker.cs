using System.Collections.Generic;
using System.IO;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// The packed script files (lua_pack.bin once decrypted): the file count (int32), then for each
	/// file the CRC32 of its name without ".lua" (uint32), its length (int32) and its bytes; little-endian.
	/// </summary>
	public class CpLuaFilePacker
	{
		private readonly Dictionary<uint, byte[]> files_ = new Dictionary<uint, byte[]>();

		public void Import(byte[] data)
		{
			using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
			{
				for (int count = reader.ReadInt32(); count > 0; --count)
				{
					uint hash = reader.ReadUInt32();
					files_[hash] = reader.ReadBytes(reader.ReadInt32());
				}
			}
		}

		public bool IsContains(uint file_name_hash)
		{
			return files_.ContainsKey(file_name_hash);
		}

		public byte[] GetData(uint file_name_hash)
		{
			return files_[file_name_hash];
		}
	}
}
