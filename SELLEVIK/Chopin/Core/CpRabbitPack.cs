/*
 * Serializes objects to byte arrays and back through CpInazumaMsgPack, forcing map pack mode for
 * each call and restoring the previous settings afterwards. Serialize reuses one static
 * MemoryStream, so every call shares that buffer.
 */
using System.IO;
using System;


namespace SELLEVIK.Chopin.Core
{
    //! フィールド情報
	public class RpFieldInfo
	{
		//! フィールド情報
		public System.Reflection.FieldInfo FieldInfo;
		//! フィールドのデータタイプ
		public RpDataType FieldType;
		//! キーのデータタイプ
		public RpDataType KeyType;
		//! バリューのデータタイプ
		public RpDataType ValueType;
		//! キーの型ID
		public uint KeyTypeId;
		//! バリューの型ID
		public uint ValueTypeId;
	}

    //! ウサギパック
	public static class CpRabbitPack
	{
		//! キャッシュストリーム
		private static MemoryStream stream_;

		//! 静的コンストラクタ
		static CpRabbitPack()
		{
			stream_ = new MemoryStream();
		}

		//! パック
		public static byte[] Serialize<T>(T obj)
		{
			// Truncates the shared stream so bytes from an earlier call don't trail into this
			// result.
			stream_.SetLength(0);

			CpInazumaMsgPack.PushSetting();
				CpInazumaMsgPack.PackMode = CpCustomDataPackMode.Map;
				CpInazumaMsgPack.Pack(obj, stream_);
			CpInazumaMsgPack.PopSetting();

			//*
			//* バイト取り出し
			//*
			return stream_.ToArray();
		}

		//! アンパック
		public static T Deserialize<T>(byte[] buffer)
		{
			CpInazumaMsgPack.PushSetting();
			CpInazumaMsgPack.PackMode = CpCustomDataPackMode.Map;
			var result = CpInazumaMsgPack.Unpack<T>(buffer);
			CpInazumaMsgPack.PopSetting();

			return result;
		}
	}
}
