/*
 * Serves Lua scripts from a pack held in memory. The constructor imports the packed bytes once.
 * Readable and OpenFile then look entries up by the CRC32 of the file name with any trailing
 * ".lua" removed, so "foo.lua" and "foo" resolve to the same entry.
 */
namespace SELLEVIK.Chopin
{
    using System.IO;
    using SELLEVIK.Chopin.Core;
    using SELLEVIK.Chopin.Script;


    public class CpLuaPackLoader : ICpLuaFileLoader, UniLua.ILuaFileLoader
    {
        private CpLuaFilePacker pack_;

        /// <summary>
        /// Being private, this constructor leaves the byte-array constructor as the only one
        /// outside code can use, so pack_ is always set.
        /// </summary>
        private CpLuaPackLoader() { }

        public CpLuaPackLoader(byte[] data)
        {
            this.pack_ = new CpLuaFilePacker();
            this.pack_.Import(data);
        }

        public bool Readable(string file_name)
        {
            uint file_name_hash = this.ComputeHash(file_name);

            return this.pack_.IsContains(file_name_hash);
        }

        public Stream OpenFile(string file_name)
        {
            uint file_name_hash = this.ComputeHash(file_name);

            return new MemoryStream(this.pack_.GetData(file_name_hash));
        }

        private uint ComputeHash(string file_name)
        {
            if (file_name.EndsWith(".lua"))
            {
                file_name = file_name.Substring(0, file_name.Length - 4);
            }

            return CpCrc32.Compute(file_name);
        }
    }
}
