/*
 * Computes 32-bit CRC checksums with a 256-entry table built once in the static constructor. Each
 * Compute overload starts from all ones, folds in one byte per table lookup and inverts the
 * result. String overloads encode the text first, to UTF-8 without a byte order mark by default,
 * and then reuse the byte-list overload.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;


namespace SELLEVIK.Chopin.Core
{
	//! CRC32計算
	public static class CpCrc32
	{
		//* 定数：任意の *//
		//=================================================
		//! Readonly UTF8エンコーディング
		private static readonly Encoding
		nobom_utf8_;

		//! Readonly CRCテーブル
		private static readonly uint[]
		crc_table_;
		//=================================================


		//* 静的コンストラクタ *//
		static CpCrc32()
		{
			//*
			//* CRCテーブル生成
			//*
			crc_table_ = new uint[256];
			for (uint n = 0; n < crc_table_.Length; ++n)
			{
				//* ループ
				var c = n;
				for (var k = 0; k < 8; ++k)
				{
					// Eight single-bit shifts per byte, XORing the reflected polynomial in
					// whenever the low bit was 1.
					c = ((c & 1) == 1) ? (0xEDB88320 ^ (c >> 1)) : (c >> 1);
				}

				//* 計算結果を格納
				crc_table_[n] = c;
			}

			nobom_utf8_ = new UTF8Encoding(false);
		}


		//* CRC32値を計算 *//
		public static uint Compute(IList<byte> buffer)
		{
			var c = uint.MaxValue;
			for (var i = 0; i < buffer.Count; ++i)
			{
				c = crc_table_[(c ^ buffer[i]) & 0xFF] ^ (c >> 8);
			}
			return c ^ uint.MaxValue;
		}


		//* CRC32値を計算 *//
		public static uint Compute(Stream stream)
		{
			var tmp = new byte[1];
			var ret = uint.MaxValue;

			// Consumes the stream from its current position to its end, one byte per Read.
			while (stream.Position < stream.Length)
			{
				stream.Read(tmp, 0, 1);
				ret = crc_table_[(ret ^ tmp[0]) & 0xFF] ^ (ret >> 8);
			}

			return ret ^ uint.MaxValue;
		}


		//* CRCを計算 *//
		public static uint Compute(string message)
		{
			return Compute(message, nobom_utf8_);
		}


		//* CRCを計算 *//
		public static uint Compute(string message, Encoding encoding)
		{
			return Compute(encoding.GetBytes(message));
		}
	}
}
