using System.Collections.Generic;
using System;


namespace SELLEVIK.Chopin.Core
{
	//! タイプキャッシュ
	public static class CpTypeCache
	{
		//* 定数：テーブル *//
		//=================================================
		//! Readonly 基本型チェックテーブル
		private static readonly Dictionary<TypeCode, bool>
		kBasicTypeCheckTable;

		//! Readonly データタイプテーブル
		private static readonly Dictionary<TypeCode, RpDataType>
		kDataTypeTable;
		//=================================================


		//* キャッシュ：静的メンバ *//
		//=================================================
		//! 型毎のタイプ情報リスト
		private static Dictionary<uint, RpTypeInfo>
		type_list_;
		//=================================================


		//* 静的コンストラクタ *//
		static CpTypeCache()
		{
			// Number of TypeCode names, used only as the initial capacity of both tables.
			var length = Enum.GetNames(typeof(TypeCode)).Length;

			//*
			//* 型情報キャッシュ生成
			//*
			type_list_ = new Dictionary<uint, RpTypeInfo>();

			//*
			//* 基本タイプチェックテーブル生成
			//*
			kBasicTypeCheckTable = new Dictionary<TypeCode, bool>(length);
			// Every TypeCode value gets an entry, so the lookup in GetTypeInfo never misses. Enums
			// report their underlying integer code and so count as basic.
			kBasicTypeCheckTable[TypeCode.Boolean] = true;    //* abool, strs, 
			kBasicTypeCheckTable[TypeCode.Byte] = true;       //* u8s
			kBasicTypeCheckTable[TypeCode.Char] = true;       //* chars
			kBasicTypeCheckTable[TypeCode.DBNull] = false;    //* objs
			kBasicTypeCheckTable[TypeCode.DateTime] = false;  //* objs
			kBasicTypeCheckTable[TypeCode.Empty] = false;     //* objs
			kBasicTypeCheckTable[TypeCode.Decimal] = false;   //* objs
			kBasicTypeCheckTable[TypeCode.Double] = true;     //* f64s
			kBasicTypeCheckTable[TypeCode.Int16] = true;      //* s16s
			kBasicTypeCheckTable[TypeCode.Int32] = true;      //* s32s
			kBasicTypeCheckTable[TypeCode.Int64] = true;      //* s64s
			kBasicTypeCheckTable[TypeCode.Object] = false;    //* objs
			kBasicTypeCheckTable[TypeCode.SByte] = true;      //* s8s
			kBasicTypeCheckTable[TypeCode.Single] = true;     //* f32s
			kBasicTypeCheckTable[TypeCode.String] = true;     //* strs
			kBasicTypeCheckTable[TypeCode.UInt16] = true;     //* u16s
			kBasicTypeCheckTable[TypeCode.UInt32] = true;     //* u32s
			kBasicTypeCheckTable[TypeCode.UInt64] = true;     //* u64s


			//*
			//* データタイプテーブル生成
			//*
			kDataTypeTable = new Dictionary<TypeCode, RpDataType>(length);
			// Codes without a dedicated serialized form (DBNull, DateTime, Empty, Decimal) map to
			// Unknown; Object maps to Object.
			kDataTypeTable[System.TypeCode.Boolean] = RpDataType.Bool;
			kDataTypeTable[System.TypeCode.Byte] = RpDataType.Uint8;
			kDataTypeTable[System.TypeCode.Char] = RpDataType.Char;
			kDataTypeTable[System.TypeCode.DBNull] = RpDataType.Unknown;
			kDataTypeTable[System.TypeCode.DateTime] = RpDataType.Unknown;
			kDataTypeTable[System.TypeCode.Empty] = RpDataType.Unknown;
			kDataTypeTable[System.TypeCode.Decimal] = RpDataType.Unknown;
			kDataTypeTable[System.TypeCode.Double] = RpDataType.Float64;
			kDataTypeTable[System.TypeCode.Int16] = RpDataType.Int16;
			kDataTypeTable[System.TypeCode.Int32] = RpDataType.Int32;
			kDataTypeTable[System.TypeCode.Int64] = RpDataType.Int64;
			kDataTypeTable[System.TypeCode.Object] = RpDataType.Object;
			kDataTypeTable[System.TypeCode.SByte] = RpDataType.Int8;
			kDataTypeTable[System.TypeCode.Single] = RpDataType.Float32;
			kDataTypeTable[System.TypeCode.String] = RpDataType.String;
			kDataTypeTable[System.TypeCode.UInt16] = RpDataType.Uint16;
			kDataTypeTable[System.TypeCode.UInt32] = RpDataType.Uint32;
			kDataTypeTable[System.TypeCode.UInt64] = RpDataType.Uint64;
		}


		//* 型情報の取得 *//
		public static RpTypeInfo GetTypeInfo(System.Type type)
		{
			//*
			//* 型名の取得
			//*
			var type_code = System.Type.GetTypeCode(type);

			//*
			//* キャッシュチェック
			//*
			if (kBasicTypeCheckTable[type_code])
			{
				//* 基本のタイプなのDIキャッシュは不要
				return null;
			}

			//*
			//* クラス名を CRC32 に変換
			//*
			var crc = CpCrc32.Compute(type.AssemblyQualifiedName ?? type.ToString());

			//*
			//* CRC32 値から、既に情報を保持しているどうかチェック
			//*
			RpTypeInfo info = null;
			// Basic types returned null above and are never cached; other types are analysed once
			// and served from this map afterwards, keyed by the CRC32 of the type's assembly-qualified name.
			if (type_list_.TryGetValue(crc, out info))
			{
				return info;
			}

			//*
			//* 解析
			//*
			info = Analyze(type);

			//*
			//* キャッシュに保持しておく
			//*
			type_list_[crc] = info;

			//*
			//* 結果を返る
			//*
			return info;
		}


		//* 解析 *//
		private static RpTypeInfo Analyze(System.Type type)
		{
			//*
			//* 取得対象のアクセス修飾子
			//*
			const System.Reflection.BindingFlags
			kBindingFlags = (System.Reflection.BindingFlags.DeclaredOnly |
							 System.Reflection.BindingFlags.Public |
							 System.Reflection.BindingFlags.NonPublic |
							 System.Reflection.BindingFlags.Instance);

			//*
			//* フィールド情報リストの取得
			//*
			var field_info_list = type.GetFields(kBindingFlags);


			//*
			//* 型情報の生成
			//*
			var info = new RpTypeInfo();

			//*
			//* フィールド情報解析
			//*
			foreach(var field_info in field_info_list)
			{
				//*
				//* データ作成
				//*
				var data = new RpFieldInfo();

				//*
				//* フィールド情報を設定
				//*
				data.FieldInfo = field_info;

				// Fields are keyed by the CRC32 of their name. DeclaredOnly leaves out inherited
				// fields, and a later field whose name hashes the same replaces the earlier entry.
				info[CpCrc32.Compute(field_info.Name)] = data;
			}

			return info;
		}
	}
}
