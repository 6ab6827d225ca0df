/*
 * Serializes object graphs to a MessagePack-style byte stream and reads them back, using
 * reflection for user-defined classes, and also offers a debug dumper. Pack chooses a writer by
 * runtime type: primitives, strings, byte arrays, lists and dictionaries each have one, and any
 * other type is analyzed into an ordered field list that PackUserData writes as a map, an array or
 * bare values depending on PackMode. Unpack takes a target Type, reads a header byte through
 * GetPackFormat and recurses through the same categories, converting results toward the requested
 * field or element types. The static settings, the per-type analysis cache and an 8-byte scratch
 * buffer are shared by every call, so PackMode has to be the same when packing and unpacking, and
 * PushSetting/PopSetting bracket temporary changes. Unpacking and dumping need a seekable stream
 * because some paths step back one byte to un-read a header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.IO;





namespace SELLEVIK.Chopin.Core
{
	public static class CpInazumaMsgPack
	{
		/// <summary>
		/// Snapshot of the three public settings, saved by PushSetting and restored by PopSetting.
		/// </summary>
		private class InternalSettingData
		{
			public CpCustomDataPackMode PackMode = CpCustomDataPackMode.Map;
			public int DumpStringLength = 15;
			public bool DumpStringEraseNewLine = true;
		}

		/// <summary>
		/// UTF-8 without a byte order mark, so packed strings carry only their encoded text bytes
		/// and the written length matches exactly.
		/// </summary>
		static readonly System.Text.Encoding kNotBomUtf8Encoding = new UTF8Encoding( false );

		/// <summary>
		/// Size of cache_buffer_; GetInteger never reads more than this many bytes for one integer.
		/// </summary>
		static readonly int kCacheBufferSize = 8;
		static readonly int kAnalyzedTableSize = 64;
		static readonly int kDumpStringBufferSize = 8192;
		static readonly int kSettingStackSize = 8;
		/// <summary>
		/// Compared by exact string equality in Analyze, so a base class in a sub-namespace such as
		/// SELLEVIK.Chopin.Core ends the base-class walk.
		/// </summary>
		static readonly string kProjectNamespace = "SELLEVIK.Chopin";

		/// <summary>
		/// Controls both the header layout written by the Pack* methods and how UnpackUserData and
		/// Analyze interpret data; changing it between packing and unpacking changes what is read.
		/// </summary>
		static CpCustomDataPackMode pack_mode_ = CpCustomDataPackMode.Map;
		public static CpCustomDataPackMode PackMode
		{
			get { return pack_mode_; }
			set { pack_mode_ = value; }
		}

		/// <summary>
		/// Maximum number of characters DumpGetData shows for a string value.
		/// </summary>
		static int dump_string_length_ = 15;
		public static int DumpStringLength
		{
			get { return dump_string_length_; }
			set { dump_string_length_ = value; }
		}

		/// <summary>
		/// When true, DumpGetData strips CR and LF from strings before truncating them.
		/// </summary>
		static bool dump_string_erase_newline_ = true;
		public static bool DumpStringEraseNewLine
		{
			get { return dump_string_erase_newline_; }
			set { dump_string_erase_newline_ = value; }
		}

		/// <summary>
		/// LIFO store of saved settings used by PushSetting/PopSetting.
		/// </summary>
		static Stack<InternalSettingData> setting_stack_ = null;
		/// <summary>
		/// Cache of field lists keyed by Type; entries are never removed and do not depend on the
		/// PackMode active when they were built.
		/// </summary>
		static CpAnalyzedTable            analyzed_table_ = null;

		/// <summary>
		/// Scratch space for GetInteger; it is reused by every call.
		/// </summary>
		static Byte[]                     cache_buffer_ = null;

		/// <summary>
		/// Allocates the shared buffer, the analysis cache and the settings stack once, before any
		/// member is used.
		/// </summary>
		static CpInazumaMsgPack()
		{
			// CacheBufferの初期化
			cache_buffer_ = new Byte[ kCacheBufferSize ];
			Array.Clear( cache_buffer_, 0, kCacheBufferSize );

			// 解析テーブル
			analyzed_table_ = new CpAnalyzedTable( kAnalyzedTableSize );

			// 設定スタックの生成
			setting_stack_ = new Stack<InternalSettingData>( kSettingStackSize );
		}

		/// <summary>
		/// Saves the current settings without changing them; call PopSetting afterwards to return
		/// to them.
		/// </summary>
		public static void PushSetting()
		{
			var setting_data = new InternalSettingData();
			setting_data.PackMode		        = pack_mode_;
			setting_data.DumpStringLength       = dump_string_length_;
			setting_data.DumpStringEraseNewLine = dump_string_erase_newline_;

			setting_stack_.Push( setting_data );
		}

		/// <summary>
		/// Restores the most recently pushed settings; with nothing pushed it does nothing and
		/// keeps the current values.
		/// </summary>
		public static void PopSetting()
		{
			if( setting_stack_.Count == 0 ) return;

			var setting_data = setting_stack_.Pop();
			pack_mode_                = setting_data.PackMode;
			dump_string_length_       = setting_data.DumpStringLength;
			dump_string_erase_newline_ = setting_data.DumpStringEraseNewLine;
		}
		


		
	
		
		/* 汎用メソッド */

		static Byte[] ToBigEndian( Byte[] data )
		{
			// Reverses the array in place on little-endian machines, turning BitConverter output
			// into network order and back; the same array instance is returned.
			if( BitConverter.IsLittleEndian ) 
				Array.Reverse( data );
			
			return data;
		}

		/// <summary>
		/// Reads a big-endian unsigned value of up to 8 bytes and returns it as Int64. On a
		/// little-endian machine the bytes 0x01 0x02 are reversed to 0x02 0x01, copied into the
		/// zeroed start of cache_buffer_, and read as 0x0102 = 258; the zeroed upper bytes mean no
		/// sign extension occurs.
		/// </summary>
		static Int64 GetInteger( Stream stream, int length )
		{
			// Lengths above 8 are clamped so the copy cannot overrun cache_buffer_.
			length = (length > kCacheBufferSize) ? kCacheBufferSize : length;

			var data = new Byte[ length ];
			stream.Read( data, 0, length );

			// Clearing first matters because shorter reads only overwrite the low bytes left by an
			// earlier call.
			Array.Clear( cache_buffer_, 0, cache_buffer_.Length );
			ToBigEndian( data ).CopyTo( cache_buffer_, 0 );

			return BitConverter.ToInt64( cache_buffer_, 0 );
		}

		/// <summary>
		/// Reads a 4-byte big-endian IEEE single following a Float32 header.
		/// </summary>
		static Single GetNumber32( Stream stream )
		{
			var data = new Byte[ 4 ];
			stream.Read( data, 0, 4 );

			return BitConverter.ToSingle( ToBigEndian( data ), 0 );
		}

		/// <summary>
		/// Reads an 8-byte big-endian IEEE double following a Float64 header.
		/// </summary>
		static Double GetNumber64( Stream stream )
		{
			var data = new Byte[ 8 ];
			stream.Read( data, 0, 8 );

			return BitConverter.ToDouble( ToBigEndian( data ), 0 );
		}
		#pragma warning disable 0219
		/// <summary>
		/// Returns how many bytes follow the header byte to hold a length or a numeric value;
		/// fixed-size formats return 0. ReadLength uses it to size the length field, and
		/// UnpackUserData uses it to skip an array header.
		/// </summary>
		static int GetNeedNextSize( PackFormat format, sbyte param )
		{
			switch( format )
			{
				case PackFormat.Bin8:      return 1;
				case PackFormat.Bin16:	   return 2;
				case PackFormat.Bin32:	   return 4;
				case PackFormat.Ext8:	   return 1;
				case PackFormat.Ext16:	   return 2;
				case PackFormat.Ext32:	   return 4;
				case PackFormat.Float32:   return 4;
				case PackFormat.Float64:   return 8;
				case PackFormat.Uint8:	   return 1;
				case PackFormat.Uint16:    return 2;
				case PackFormat.Uint32:    return 4;
				case PackFormat.Uint64:    return 8;
				case PackFormat.Int8:	   return 1;
				case PackFormat.Int16:	   return 2;
				case PackFormat.Int32:	   return 4;
				case PackFormat.Int64:	   return 8;
				case PackFormat.Str8:	   return 1;
				case PackFormat.Str16:	   return 2;
				case PackFormat.Str32:	   return 4;
				case PackFormat.Array16:   return 2;
				case PackFormat.Array32:   return 4;
				case PackFormat.Map16:	   return 2;
				case PackFormat.Map32:	   return 4;
			}
			return 0;
		}
		#pragma warning restore

		/// <summary>
		/// Returns the element, pair or byte count of a container header: Fix formats take it from
		/// the header's low bits in param, the others read 1, 2 or 4 more big-endian bytes. Other
		/// formats yield 0.
		/// </summary>
		static int ReadLength( Stream stream, PackFormat format, sbyte param )
		{
			Int64 length = 0;

			     if( format == PackFormat.FixStr   ) length = param;
			else if( format == PackFormat.FixMap   ) length = param;
			else if( format == PackFormat.FixArray ) length = param;
			else if( IsArrayFormat (format ) ||
				     IsMapFormat   (format ) ||
				     IsStringFormat(format ) ||
				     IsBinaryFormat(format ) ) length = GetInteger( stream, GetNeedNextSize( format, param ) );

			// 要素数・バイト数は残りのストリームサイズを超えられない
			if( length < 0 || length > stream.Length - stream.Position )
				throw new EndOfStreamException( "CpInazumaMsgPack: Length exceeds remaining stream size." );

			return (int)length;
		}



		/* シリアライズ */

		static PackFormat GetJustSizeMapFormat( int length )
		{
			// Picks the smallest map header for a pair count, for example 10 gives FixMap, 300
			// gives Map16 and 70000 gives Map32.
			if     ( length <= 15 )    return PackFormat.FixMap;
			else if( length <= 65535 ) return PackFormat.Map16;
			else                       return PackFormat.Map32;
		}
		
		/// <summary>
		/// Same thresholds as the map case: up to 15 elements fit in the header byte itself.
		/// </summary>
		static PackFormat GetJustSizeArrayFormat( int length )
		{
			if     ( length <= 15 )    return PackFormat.FixArray;
			else if( length <= 65535 ) return PackFormat.Array16;
			else                       return PackFormat.Array32;
		}
		
		/// <summary>
		/// A FixStr holds up to 31 bytes in its low five bits; 200 bytes gives Str8, 1000 gives
		/// Str16.
		/// </summary>
		static PackFormat GetJustSizeStringFormat( int length )
		{
			if     ( length <= 31 )    return PackFormat.FixStr;
			else if( length <= 255 )   return PackFormat.Str8;
			else if( length <= 65535 ) return PackFormat.Str16;
			else                       return PackFormat.Str32;
		}
		
		/// <summary>
		/// No fixed binary form exists, so even an empty array gets Bin8 with a one-byte length.
		/// </summary>
		static PackFormat GetJustSizeBinaryFormat( int length )
		{
			if     ( length <= 255 )   return PackFormat.Bin8;
			else if( length <= 65535 ) return PackFormat.Bin16;
			else                       return PackFormat.Bin32;
		}

		/// <summary>
		/// Reads one header byte and classifies it; for fixint formats param receives the value
		/// itself, and for FixMap, FixArray and FixStr it receives the count held in the low bits.
		/// </summary>
		static PackFormat GetPackFormat( Stream stream, out sbyte param )
		{
			param = 0;
			var read_byte = stream.ReadByte();
			if( read_byte < 0 ) throw new EndOfStreamException( "CpInazumaMsgPack: Unexpected end of stream." );
			var format = (byte)read_byte;

			// For 0xC0-0xDF the enum value equals the byte, so the cast names the format directly.
			// Below, 0x05 negative fixint as 0xFF becomes param -1.
			if     ( (format >> 5) == 0x06  ) return (PackFormat)format; // FixedValueFormat
			else if( (format >> 7) == 0x00  ) { param = (sbyte)format; return PackFormat.PositiveFixInt;    } // PositiveIntFormat
			else if( (format >> 5) == 0x07  ) { param = (sbyte)format; return PackFormat.NegativeFixInt;    } // NegativeIntFormat
			else if( (format >> 4) == 0x08  ) { param = (sbyte)(format & 0x0F); return PackFormat.FixMap;    } // MapFormat
			else if( (format >> 4) == 0x09  ) { param = (sbyte)(format & 0x0F); return PackFormat.FixArray;  } // ArrayFormat
			else if( (format >> 5) == 0x05  ) { param = (sbyte)(format & 0x1F); return PackFormat.FixStr;    } // StringFormat

			// Bytes that match no branch, such as 0xE0-0xFF that fail the first test, fall through
			// to NeverUsed; the end of the stream throws before any test.
			return PackFormat.NeverUsed;
		}

		/// <summary>
		/// Overload for callers that only need the format and discard param.
		/// </summary>
		static PackFormat GetPackFormat( Stream stream )
		{
			sbyte param = 0;
			return GetPackFormat( stream, out param );
		}



		/// <summary>
		/// Writes one header and, where the format has one, its payload or length field in
		/// big-endian order; data is converted with Convert to the width the format needs. Formats
		/// without a case write nothing.
		/// </summary>
		static void WritePackData( object data, PackFormat format, Stream stream )
		{
			switch( format )
			{
				case PackFormat.Nil:
				case PackFormat.False:
				case PackFormat.True:
					stream.WriteByte( (byte)format );
					break;

				// Only the low byte is written, so callers must pass 0..127 to keep the top bit
				// clear.
				case PackFormat.PositiveFixInt:
				{
					var posi_data = Convert.ToUInt64( data );
					var enc_data = (Byte)( posi_data & 0xFF );
					stream.WriteByte( enc_data );
					break;
				}

				// Masking keeps the two's-complement low byte, e.g. -1 is written as 0xFF and -32
				// as 0xE0.
				case PackFormat.NegativeFixInt:
				{
					var nega_data = Convert.ToInt64( data );
					var enc_data  = (Byte)( nega_data & 0xFF );
					stream.WriteByte( enc_data );
					break;
				}
					
				// The count is ORed into the header's low nibble, e.g. FixArray with 3 elements
				// becomes 0x93; counts over 15 would be cut to their low four bits.
				case PackFormat.FixMap:
				case PackFormat.FixArray:
				{
					var enc_data = (Byte)( (Byte)format | (Byte)( Convert.ToByte( data ) & 0x0F ) );
					stream.WriteByte( enc_data );
					break;
				}

				// Same idea with five bits: a 20-byte FixStr becomes 0xB4.
				case PackFormat.FixStr:
				{
					var enc_data = (Byte)( (Byte)format | (Byte)( Convert.ToByte( data ) & 0x1F ) );
					stream.WriteByte( enc_data );
					break;
				}

				case PackFormat.Float32:
					stream.WriteByte( (Byte)format );
					stream.Write( ToBigEndian( BitConverter.GetBytes( Convert.ToSingle( data ) ) ), 0, 4 );
					break;

				case PackFormat.Float64:
					stream.WriteByte( (Byte)format );
					stream.Write( ToBigEndian( BitConverter.GetBytes( Convert.ToDouble( data ) ) ), 0, 8 );
					break;

				// These formats share a header plus one byte; for Bin8 and Str8 that byte is the
				// length, and for Uint8 it is the value.
				case PackFormat.Bin8:
				case PackFormat.Ext8:
				case PackFormat.Uint8:
				case PackFormat.FixExt1:
				case PackFormat.FixExt2:
				case PackFormat.FixExt4:
				case PackFormat.FixExt8:
				case PackFormat.FixExt16:
				case PackFormat.Str8:
					stream.WriteByte( (Byte)format );
					stream.WriteByte( Convert.ToByte( data ) );
					break;

				// Two-byte big-endian field: a value or a length, depending on the format.
				case PackFormat.Bin16:
				case PackFormat.Ext16:
				case PackFormat.Uint16:
				case PackFormat.Str16:
				case PackFormat.Array16:
				case PackFormat.Map16:
					stream.WriteByte( (Byte)format );
					stream.Write( ToBigEndian( BitConverter.GetBytes( Convert.ToUInt16( data ) ) ), 0, 2 );
					break;

				case PackFormat.Bin32:
				case PackFormat.Ext32:
				case PackFormat.Uint32:
				case PackFormat.Str32:
				case PackFormat.Array32:
				case PackFormat.Map32:
					stream.WriteByte( (Byte)format );
					stream.Write( ToBigEndian( BitConverter.GetBytes( Convert.ToUInt32( data ) ) ), 0, 4 );
					break;

				case PackFormat.Uint64:
					stream.WriteByte( (Byte)format );
					stream.Write( ToBigEndian( BitConverter.GetBytes( Convert.ToUInt64( data ) ) ), 0, 8 );
					break;
	
				// The signed value is written as its raw byte, so -100 goes out as 0x9C.
				case PackFormat.Int8:
					stream.WriteByte( (Byte)format );
					stream.WriteByte( (Byte)Convert.ToSByte( data ) );
					break;

				case PackFormat.Int16:
					stream.WriteByte( (Byte)format );
					stream.Write( ToBigEndian( BitConverter.GetBytes( Convert.ToInt16( data ) ) ), 0, 2 );
					break;

				case PackFormat.Int32:
					stream.WriteByte( (Byte)format );
					stream.Write( ToBigEndian( BitConverter.GetBytes( Convert.ToInt32( data ) ) ), 0, 4 );
					break;

				case PackFormat.Int64:
					stream.WriteByte( (Byte)format );
					stream.Write( ToBigEndian( BitConverter.GetBytes( Convert.ToInt64( data ) ) ), 0, 8 );
					break;
			}
		}

		/// <summary>
		/// True for the eight fixed-width integer type codes; Char and Boolean are excluded.
		/// </summary>
		static bool IsInteger( TypeCode type_code )
		{
			return ( type_code == TypeCode.SByte  ||
				     type_code == TypeCode.Int16  ||
					 type_code == TypeCode.Int32  ||
					 type_code == TypeCode.Int64  || 

				     type_code == TypeCode.Byte   ||
					 type_code == TypeCode.UInt16 ||
					 type_code == TypeCode.UInt32 ||
					 type_code == TypeCode.UInt64   );
		}

		static bool IsSignedInteger( TypeCode type_code )
		{
			return ( type_code == TypeCode.SByte  ||
				     type_code == TypeCode.Int16  ||
					 type_code == TypeCode.Int32  ||
					 type_code == TypeCode.Int64    );
		}

		/// <summary>
		/// Formats whose value UnpackPrimitive can decode directly from the header and the bytes
		/// after it.
		/// </summary>
		static bool IsPrimitiveFormat( PackFormat format )
		{
			return ( format == PackFormat.True     ||
					 format == PackFormat.False    ||
				     format == PackFormat.PositiveFixInt    ||
					 format == PackFormat.NegativeFixInt    ||
					 format == PackFormat.Uint8    ||
					 format == PackFormat.Uint16   ||
					 format == PackFormat.Uint32   ||
					 format == PackFormat.Uint64   ||
					 format == PackFormat.Int8     ||
					 format == PackFormat.Int16    ||
					 format == PackFormat.Int32    ||
					 format == PackFormat.Int64    ||
					 format == PackFormat.Float32  ||
					 format == PackFormat.Float64    );
		}

		static bool IsArrayFormat( PackFormat format )
		{
			return ( format == PackFormat.FixArray ||
					 format == PackFormat.Array16  ||
					 format == PackFormat.Array32    );
		}

		static bool IsMapFormat( PackFormat format )
		{
			return ( format == PackFormat.FixMap   ||
					 format == PackFormat.Map16    ||
					 format == PackFormat.Map32      );
		}

		static bool IsStringFormat( PackFormat format )
		{
			return ( format == PackFormat.FixStr   ||
					 format == PackFormat.Str8     ||
					 format == PackFormat.Str16    ||
					 format == PackFormat.Str32      );
		}

		static bool IsBinaryFormat( PackFormat format )
		{
			return ( format == PackFormat.Bin8     ||
					 format == PackFormat.Bin16    ||
					 format == PackFormat.Bin32      );
		}
		
		/// <summary>
		/// Builds a writable IList of exactly capacity entries for UnpackList to fill by index.
		/// Array types get an array of that length; any other type gets a List of its first generic
		/// argument, or of object if there is none.
		/// </summary>
		static IList CreateArrayInstance( Type order_type, int capacity, out Type element_type )
		{
			element_type = order_type.GetElementType();

			if( element_type == null )
			{
				if( order_type.IsGenericType ) element_type = order_type.GetGenericArguments()[0];
				if( element_type == null )     element_type = typeof( object );

				var generic_type = typeof( System.Collections.Generic.List<> ).MakeGenericType( element_type );
				// The List is constructed from an array of capacity default values, so its Count
				// already equals capacity and result[i] can be assigned without Add.
				return Activator.CreateInstance( generic_type, Array.CreateInstance( element_type, capacity ) ) as IList;
			}
			return  Activator.CreateInstance( order_type, capacity ) as IList;
		}
		
		/// <summary>
		/// FileMode.Create replaces any existing file with the new contents.
		/// </summary>
		public static void Pack( object data, string file_path )
		{
			var fs = new FileStream( file_path, System.IO.FileMode.Create );
			Pack( data, fs );
			fs.Close();
		}

		/// <summary>
		/// Writes one value and, recursively, everything it contains.
		/// </summary>
		public static void Pack( object data, Stream stream )
		{
			if( stream == null || !stream.CanWrite ) throw new IOException( "Can't write stream." );

			if( data == null )
			{
				WritePackData( null, PackFormat.Nil, stream );
				return;
			}
			     // byte[] must be tested before IList, because arrays implement IList and would
			     // otherwise be packed element by element as integers.
			     if( data.GetType().IsPrimitive ) PackPrimitive( data, stream );
			else if( data is string             ) PackString( (string)data, stream );
			else if( data is Byte[]             ) PackBinary( (Byte[])data, stream );
			else if( data is IList              ) PackList( (IList)data, stream );
			else if( data is IDictionary        ) PackTable( (IDictionary)data, stream );
			else
			{
				// Any remaining type is packed field by field; if Analyze finds no usable field
				// list, nothing is written for the value.
				var info = new CpSerializeInfo();
				if( Analyze( data.GetType(), ref info ) ) PackUserData( data, ref info, stream );
			}
		}

		/// <summary>
		/// Chooses the shortest fixint form when possible and otherwise a format matching the C#
		/// type width. For example sbyte -5 becomes NegativeFixInt 0xFB, byte 100 becomes
		/// PositiveFixInt 0x64, but int 100 becomes Int32 with four payload bytes, since positive
		/// signed values never take the fixint branch.
		/// </summary>
		static void PackPrimitive( object data, Stream stream )
		{
			var type_code = Type.GetTypeCode( data.GetType() );

			if     ( IsSignedInteger( type_code ) && Convert.ToInt64 ( data ) < 0 && Convert.ToInt64 ( data ) >= -32 ) WritePackData( data, PackFormat.NegativeFixInt, stream );
			else if( IsInteger( type_code ) && !IsSignedInteger( type_code ) && Convert.ToUInt64( data ) <= 127 )         WritePackData( data, PackFormat.PositiveFixInt, stream );
			else
			{
				// Primitive types with no case here, such as IntPtr, write nothing.
				switch( type_code )
				{
				    case TypeCode.Boolean:	WritePackData( null, ( (bool)data ) ? PackFormat.True : PackFormat.False, stream ); break;
				    case TypeCode.Single:   WritePackData( data, PackFormat.Float32, stream ); break;
				    case TypeCode.Double:   WritePackData( data, PackFormat.Float64, stream ); break;
				   
					// A char is stored as its UTF-16 code unit in a Uint16.
					case TypeCode.Char:     WritePackData( data, PackFormat.Uint16,  stream ); break;

				    case TypeCode.SByte:    WritePackData( data, PackFormat.Int8,    stream ); break;
				    case TypeCode.Int16:    WritePackData( data, PackFormat.Int16,   stream ); break;
				    case TypeCode.Int32:    WritePackData( data, PackFormat.Int32,   stream ); break;
				    case TypeCode.Int64:    WritePackData( data, PackFormat.Int64,   stream ); break;

				    case TypeCode.Byte:     WritePackData( data, PackFormat.Uint8,   stream ); break;
				    case TypeCode.UInt16:   WritePackData( data, PackFormat.Uint16,  stream ); break;
				    case TypeCode.UInt32:   WritePackData( data, PackFormat.Uint32,  stream ); break;
				    case TypeCode.UInt64:   WritePackData( data, PackFormat.Uint64,  stream ); break;
				}
			}
		}

		/// <summary>
		/// In Older mode every list gets an Array32 header with a 4-byte count; other modes use the
		/// smallest header. Elements follow in index order.
		/// </summary>
		static void PackList( IList list, Stream stream )
		{
			var count = list.Count;

			if( pack_mode_ == CpCustomDataPackMode.Older )
			{
				stream.WriteByte( (Byte)PackFormat.Array32 );
				stream.Write( ToBigEndian( BitConverter.GetBytes( count ) ), 0, 4 );
			}
			else
			{
				WritePackData( list.Count, GetJustSizeArrayFormat( count ), stream );
			}
		
			for( int i = 0; i < count; i++ ) Pack( list[ i ], stream );
		}

		/// <summary>
		/// Writes the pair count, then each key followed by its value, in the dictionary's
		/// enumeration order.
		/// </summary>
		static void PackTable( IDictionary table, Stream stream )
		{
			var count = table.Count;

			if( pack_mode_ == CpCustomDataPackMode.Older )
			{
				stream.WriteByte( (Byte)PackFormat.Map32 );
				stream.Write( ToBigEndian( BitConverter.GetBytes( count ) ), 0, 4 );
			}
			else
			{
				WritePackData( count, GetJustSizeMapFormat( count ), stream );
			}
			
			foreach( DictionaryEntry pair in table )
			{
				Pack( pair.Key, stream );
				Pack( pair.Value, stream );
			}
		}

		/// <summary>
		/// The header length is the UTF-8 byte count, not the character count, so "é" counts as 2.
		/// </summary>
		static void PackString( string str, Stream stream )
		{
			var data = kNotBomUtf8Encoding.GetBytes( str );
			var len  = data.Length;

			if( pack_mode_ == CpCustomDataPackMode.Older )
			{
				stream.WriteByte( (Byte)PackFormat.Str32 );
				stream.Write( ToBigEndian( BitConverter.GetBytes( len ) ), 0, 4 );
			}
			else
			{
				WritePackData( len, GetJustSizeStringFormat( len ), stream );
			}

			stream.Write( data, 0, data.Length );
		}

		/// <summary>
		/// In Older mode the byte array is written under a Str32 header; other modes use the
		/// smallest Bin header.
		/// </summary>
		static void PackBinary( byte[] bin, Stream stream )
		{
			var len = bin.Length;

			if( pack_mode_ == CpCustomDataPackMode.Older )
			{
				stream.WriteByte( (Byte)PackFormat.Str32 );
				stream.Write( ToBigEndian( BitConverter.GetBytes( len ) ), 0, 4 );
			}
			else
			{
				WritePackData( len, GetJustSizeBinaryFormat( len ), stream );
			}
		
			stream.Write( bin, 0, bin.Length );
		}

		/// <summary>
		/// Writes the fields of an analyzed object in FieldList order. Array mode adds an array
		/// header and then bare values, Raw writes bare values with no header, and Map and Older
		/// write a map of field name to value.
		/// </summary>
		static void PackUserData( object data, ref CpSerializeInfo info, Stream stream )
		{
			if( pack_mode_ == CpCustomDataPackMode.Array )
			{
				WritePackData( info.FieldList.Count, GetJustSizeArrayFormat( info.FieldList.Count ), stream );
			}

			if( pack_mode_ == CpCustomDataPackMode.Raw || 
				    pack_mode_ == CpCustomDataPackMode.Array ) 
			{
				for( int i = 0; i < info.FieldList.Count; i++ ) 
				{
					var field_info = info.FieldList[ i ];
					Pack( field_info.FieldInfo.GetValue( data ), stream );
				}
			}
			else if( pack_mode_ == CpCustomDataPackMode.Map || 
				     pack_mode_ == CpCustomDataPackMode.Older ) 
			{
				// Field names are written through PackString, so in Older mode they also get Str32
				// headers.
				WritePackData( info.FieldList.Count, GetJustSizeMapFormat( info.FieldList.Count ), stream );

				for( int i = 0; i < info.FieldList.Count; i++ ) 
				{
					var field_info = info.FieldList[ i ];
					PackString( field_info.Name, stream );

					Pack( field_info.FieldInfo.GetValue( data ), stream );
				}
			}
		}
		
		
		/// <summary>
		/// Converts an unpacked value to the exact type named by type_code, e.g. the byte from a
		/// PositiveFixInt to Int32 for an int field; other codes return data unchanged.
		/// </summary>
		static object CastPrimitive( object data, TypeCode type_code )
		{
			switch( type_code )
			{
				case TypeCode.Boolean: return Convert.ToBoolean ( data );
				case TypeCode.Char:    return Convert.ToChar    ( data );
				case TypeCode.SByte:   return Convert.ToSByte   ( data );
				case TypeCode.Byte:    return Convert.ToByte    ( data );
				case TypeCode.Int16:   return Convert.ToInt16   ( data );
				case TypeCode.UInt16:  return Convert.ToUInt16  ( data );
				case TypeCode.Int32:   return Convert.ToInt32   ( data );
				case TypeCode.UInt32:  return Convert.ToUInt32  ( data );
				case TypeCode.Int64:   return Convert.ToInt64   ( data );
				case TypeCode.UInt64:  return Convert.ToUInt64  ( data );
				case TypeCode.Single:  return Convert.ToSingle  ( data );
				case TypeCode.Double:  return Convert.ToDouble  ( data );
			}
			return data;
		}






		/* デシリアライズ */

		public static T Unpack<T>( Byte[] buffer ) 
		{
			// Convert.ChangeType adapts the unpacked object to T, e.g. a byte read from a fixint
			// becomes an int.
			return (T)Convert.ChangeType( Unpack( buffer, typeof( T ) ), typeof( T ) );
		}
		
		public static System.Object Unpack( Byte[] buffer, Type type ) 
		{
			// A null buffer yields null rather than an exception.
			if( buffer == null ) return null;
			var ms  = new System.IO.MemoryStream( buffer );
			var ret = Unpack( ms, type );
			ms.Close();
			return ret;
		}

		public static T Unpack<T>( string file_path ) 
		{
			// A missing file returns default(T) instead of throwing.
			if( !System.IO.File.Exists( file_path ) ) return default(T);

			var fs  = new FileStream( file_path, System.IO.FileMode.Open, System.IO.FileAccess.Read );
			var ret = Unpack<T>( fs );
			fs.Close();
			return ret;
		}

		public static T Unpack<T>( System.IO.Stream stream ) 
		{
			var type = typeof( T );
			return (T)Convert.ChangeType( Unpack( stream, type ), type );
		}

		/// <summary>
		/// Reads one value for the requested type. Types that Analyze accepts are handed whole to
		/// UnpackUserData, which reads its own header.
		/// </summary>
		public static object Unpack( Stream stream, Type type ) 
		{
			if( stream == null || !stream.CanRead || !stream.CanSeek ) throw new IOException( "Can't write stream." );

			var in_info = new CpSerializeInfo();
			// Nullable types skip analysis so that a Nullable field is decoded as its underlying
			// primitive.
			if( Nullable.GetUnderlyingType( type ) == null && Analyze( type, ref in_info ) ) return UnpackUserData( stream, ref in_info );

			sbyte param = 0;
			PackFormat format = GetPackFormat( stream, out param );
			     // For NeverUsed the byte is pushed back and null is returned, leaving the stream
			     // where it was.
			     if( format == PackFormat.NeverUsed ) { stream.Seek( -1, SeekOrigin.Current ); return null; }
			else if( format == PackFormat.Nil       ) return null;
			     if( IsPrimitiveFormat( format ) )   return UnpackPrimitive( stream, format, param );
			else if( IsArrayFormat    ( format ) )   return UnpackList( stream, format, param, type );
			else if( IsMapFormat      ( format ) )   return UnpackTable( stream, format, param, type );
			else if( IsStringFormat   ( format ) )   return UnpackString( stream, format, param );
			else if( IsBinaryFormat   ( format ) )   return UnpackBinary( stream, format, param );
			             
			// Headers with no handler here, such as the Ext formats, are also pushed back, so the
			// caller sees null and the stream does not advance.
			stream.Seek( -1, SeekOrigin.Current );
			return null;
		}

		/// <summary>
		/// Decodes a primitive whose header is already consumed; the returned boxed type follows
		/// the wire format, not the target type, so callers convert it afterwards.
		/// </summary>
		static object UnpackPrimitive( Stream stream, PackFormat format, sbyte param )
		{
			switch( format )
			{
				case PackFormat.True:			     return true;
				case PackFormat.False:			     return false;
				// ReadByte returns -1 at the end of the stream, which this cast turns into 255.
				case PackFormat.Uint8:			     return (byte)stream.ReadByte();
				case PackFormat.Int8:			     return (sbyte)stream.ReadByte();
				// Fixints carry their value in the header byte itself, so nothing more is read.
				case PackFormat.PositiveFixInt:	     return (byte)param;
				case PackFormat.NegativeFixInt:	     return param;
				// GetInteger returns the bytes unsigned; the narrowing cast restores the sign,
				// e.g. 0xFFFF read as 65535 becomes -1 for Int16.
				case PackFormat.Uint16:			     return (ushort)GetInteger( stream, 2 );
				case PackFormat.Uint32:			     return (uint)GetInteger( stream, 4 );
				case PackFormat.Uint64:			     return (ulong)GetInteger( stream, 8 );
				case PackFormat.Int16:			     return (short)GetInteger( stream, 2 );
				case PackFormat.Int32:			     return (int)GetInteger( stream, 4 );
				case PackFormat.Int64:			     return (long)GetInteger( stream, 8 );

				case PackFormat.Float32:		     return GetNumber32( stream );
				case PackFormat.Float64:		     return GetNumber64( stream );
			}
			return null;
		}
		
		/// <summary>
		/// Reads the count, allocates a container of that size for order_type, then unpacks each
		/// element against element_type so nested user types resolve.
		/// </summary>
		static object UnpackList( Stream stream, PackFormat format, sbyte param, Type order_type )
		{
			var length = ReadLength( stream, format, param );

			Type element_type; 
			var result = CreateArrayInstance( order_type, length, out element_type );
			
			for( int i = 0; i < length; i++ )
			{
				var elem = Unpack( stream, element_type );

				try
				{
					// Converts toward element_type, e.g. a byte from a fixint into an int slot; if
					// no conversion exists, the object is stored unconverted.
					result[ i ] = Convert.ChangeType( elem, element_type );
				}
				catch( InvalidCastException )
				{
					result[ i ] = elem;
				}
			}
			return result;
		}

		/// <summary>
		/// Builds a Dictionary whose key and value types come from order_type's generic arguments,
		/// falling back to object for each one missing.
		/// </summary>
		static object UnpackTable( Stream stream, PackFormat format, sbyte param, Type order_type )
		{
			Type result_key_type   = typeof( object );
			Type result_value_type = typeof( object );

			if( order_type.IsGenericType )
			{
				var types = order_type.GetGenericArguments();
				if( types.Length >= 1 ) result_key_type   = types[0];
				if( types.Length >= 2 ) result_value_type = types[1];
			}

			// The count is read after the types are resolved but before any pair, since each pair
			// is unpacked in turn from the stream.
			int length = ReadLength( stream, format, param );
			var result = Activator.CreateInstance( typeof( Dictionary<,> ).MakeGenericType( result_key_type, result_value_type ) ) as IDictionary;

			for( int i = 0; i < length; i++ )
			{
				var key   = Unpack( stream, result_key_type );
				var value = Unpack( stream, result_value_type );
				// Keys and values are narrowed to the declared types before insertion; a duplicate
				// key makes Dictionary.Add throw.
				result.Add( CastPrimitive( key, Type.GetTypeCode( result_key_type ) ), CastPrimitive( value, Type.GetTypeCode( result_value_type ) ) );
			}
			return result;
		}

		/// <summary>
		/// Reads the byte length from the header, then that many bytes, and decodes them as UTF-8.
		/// </summary>
		static string UnpackString( Stream stream, PackFormat format, sbyte param )
		{
			int length  = ReadLength( stream, format, param );
			byte[] data = new byte[ length ];
			stream.Read( data, 0, length );

			return kNotBomUtf8Encoding.GetString( data );
		}

		static byte[] UnpackBinary( Stream stream, PackFormat format, sbyte param )
		{
			int length  = ReadLength( stream, format, param );
			byte[] data = new byte[ length ];
			stream.Read( data, 0, length );

			return data;
		}

		/// <summary>
		/// Rebuilds an object of info.DataType. A map header assigns fields by name, an array
		/// header or Raw mode assigns them by position, and a Nil header yields null.
		/// </summary>
		static object UnpackUserData( Stream stream, ref CpSerializeInfo info )
		{
			sbyte param = 0;
			PackFormat format = GetPackFormat( stream, out param );

			// The instance is created before the format is checked, so info.DataType needs a
			// parameterless constructor.
			var result = Activator.CreateInstance( info.DataType );
			if( pack_mode_ != CpCustomDataPackMode.Raw && IsMapFormat( format ) ) 
			{
				int length = ReadLength( stream, format, param );
				for( int i = 0; i < length; i++ ) 
				{
					// Each key is read as a string header, which must be one of the string formats
					// for UnpackString to read its length.
					format = GetPackFormat( stream, out param );

					string key = UnpackString( stream, format, param );
					// Names are matched against CpFieldInfo.Name, so a CpSerializeFieldAttribute
					// name overrides the field's own name on the wire.
					var field_info = info.FieldList.Find( x => x.Name == key );
					
					// 無かった場合はストリームを消費するdummy読み
					if( field_info == null ) 
					{
						// Unpacking as object consumes one whole value, including any nested
						// containers, so the next key lines up.
						Unpack( stream, typeof( object ) );
						continue;
					}

					try
					{
						// The type code of the underlying type is used so that a Nullable field
						// gets its value narrowed like the plain type.
						var type_code = Type.GetTypeCode( Nullable.GetUnderlyingType( field_info.FieldInfo.FieldType ) ?? field_info.FieldInfo.FieldType );
	
						var unpack_data = Unpack( stream, field_info.FieldInfo.FieldType );
						field_info.FieldInfo.SetValue( result, unpack_data == null ? null : CastPrimitive( unpack_data, type_code ) );
					}
					catch(FormatException e )
					{
						// For the error message, one more header byte is read from the stream
						// before throwing.
						var next_format = GetPackFormat( stream );
						var message = string.Format( "CpInazumaMsgPack: CastPrimitiveError: Name={0} ToFieldType={1} FromPackFormat={2}", 
													  field_info.FieldInfo.Name, field_info.FieldInfo.FieldType, next_format.ToString() );
						throw new CpInazumaMsgPackCastPrimitiveException( message, e );
					}
				}
				return result;
			}
			else if( pack_mode_ != CpCustomDataPackMode.Raw && IsArrayFormat( format ) ) 
			{
				// An array header is skipped by its length field and the field values that follow
				// are read by position below.
				stream.Seek( GetNeedNextSize( format, param ), SeekOrigin.Current );
			}
			else
			{
				// A Nil header makes the whole record null, and the instance made above is
				// dropped; the Nil is consumed, as Pack writes a null record as that byte alone.
				if( format == PackFormat.Nil ) return null;
				// Without a header, the byte just read belongs to the first field, so it is pushed
				// back before the positional loop.
				stream.Seek( -1, SeekOrigin.Current );
			}

			// Positional reading assumes the writer used the same field order, which comes from
			// the same AnalyzeForType sort.
			for( int i = 0; i < info.FieldList.Count; i++ ) 
			{
				var field_info = info.FieldList[ i ].FieldInfo;
				var data = Unpack( stream, field_info.FieldType );
				// A null value leaves the field at the default the constructor gave it.
				if( data == null ) continue;
				field_info.SetValue( result, Convert.ChangeType( data, Nullable.GetUnderlyingType( field_info.FieldType ) ?? field_info.FieldType ) );
			}
			return result;
		}


		#pragma warning disable 0219

		/// <summary>
		/// Public entry to pre-build and cache the field list for T; returns whether T is
		/// serialized field by field.
		/// </summary>
		public static bool Analyze<T>()
		{
			var info = new CpSerializeInfo();
			return Analyze<T>( ref info );
		}

		static bool Analyze<T>( ref CpSerializeInfo info ) 
		{
			return Analyze( typeof( T ), ref info );
		}

		/// <summary>
		/// Returns the cached field list for a type, or builds one, caches it, and then analyzes
		/// each field's type so nested types are cached too. It returns false for types packed
		/// natively, and in UnpackBaseClass mode also when no fields are found; failures are not
		/// cached.
		/// </summary>
		static bool Analyze( Type type, ref CpSerializeInfo info )
		{
			// キャッシュを探す
			if( analyzed_table_.TryGetValue( type, out info ) ) return true;

			// 解析対象
			List<CpFieldInfo> analyze_targets = null;
			// In UnpackBaseClass mode, fields are collected from the type and its chain of bases
			// that lie in kProjectNamespace, because AnalyzeForType only sees declared fields.
			if( pack_mode_ == CpCustomDataPackMode.UnpackBaseClass )
			{
				// Object型(System.Object)になるまで, 継承しているクラスを探索
				var stack = new Stack<Type>();
				stack.Push( type );

				for( Type base_type = type.BaseType; base_type != null; base_type = base_type.BaseType ) 
				{
					// The walk stops at the first base outside the exact namespace, so bases
					// further up are not included even if they are back inside it.
					if( base_type.Namespace != kProjectNamespace ) break;

					stack.Push( base_type );
				}

				var dict = new Dictionary<string, CpFieldInfo>();
				while( stack.Count > 0 )
				{
					// The stack pops the most-base type first, so a derived field with the same
					// serialized name replaces the base one in dict.
					analyze_targets = AnalyzeForType( stack.Pop() );
					if( analyze_targets == null ) continue;
					
					// Dictionaryに入れて継承元と被ってるのを排除
					// 一度 Dictionaryに挿入して, 上書きする形にする(Dictionaryのキーは Name=フィールド名)
					for( int i = 0; i < analyze_targets.Count; i++ ) dict[ analyze_targets[i].Name ] = analyze_targets[ i ];
				}

				if( dict.Count == 0 ) return false;
				analyze_targets = new List<CpFieldInfo>( dict.Values );
			}
			else
			{
				// In other modes only fields declared on the type itself are used; inherited
				// fields are not serialized.
				analyze_targets = AnalyzeForType( type );
				if( analyze_targets == null ) return false;
			}
			
			// 解析情報を格納 結果テーブルにキャッシュを追加
			var serialize_info = new CpSerializeInfo();
			serialize_info.DataType  = type;
			serialize_info.FieldList = analyze_targets;
			// The entry is stored before recursing, so a type whose field refers to the same type
			// finds it in the cache instead of recursing forever.
			analyzed_table_[ type ]  = serialize_info;

			// 解析対象のリストを再帰的に Analyze
			var sub_info = new CpSerializeInfo();
			// The results are discarded; this call only fills the cache for field types.
			for( int i = 0; i < analyze_targets.Count; i++ ) Analyze( analyze_targets[ i ].FieldInfo.FieldType, ref sub_info );
			
			info = serialize_info;
			return true;
		}
	
		#pragma warning restore

		/// <summary>
		/// DeclaredOnly limits the search to fields declared on the type itself, public and private
		/// alike.
		/// </summary>
		static readonly BindingFlags kAnalyzeFlags =
			BindingFlags.Instance |
			BindingFlags.Public   | BindingFlags.NonPublic |
			BindingFlags.DeclaredOnly;

		/// <summary>
		/// Lists the instance fields to serialize and sorts them into wire order. It returns null
		/// for primitives, lists, dictionaries, object and string, and an empty list for a type
		/// with no fields.
		/// </summary>
		static List<CpFieldInfo> AnalyzeForType( Type type )
		{
			if( type.IsPrimitive ||
				typeof( IList ).IsAssignableFrom( type ) ||
				typeof( IDictionary ).IsAssignableFrom( type ) ||
				type == typeof( System.Object ) ||
				typeof( string ) == type ) return null;

			// フィールドを探索（非シリアライズ属性がついてないもの全部）
			FieldInfo[]          fields  = type.GetFields( kAnalyzeFlags );
			List<CpFieldInfo>    list    = new List<CpFieldInfo>( fields.Length );
			bool                 is_order = false;

			for( int i = 0; i < fields.Length; ++i )
			{
				FieldInfo field_info = fields[ i ];
				// Fields marked NonSerialized are skipped entirely, both when packing and when
				// unpacking.
				if( field_info.IsDefined( typeof( NonSerializedAttribute ), false ) ) continue;

				var cp_field_info      = new CpFieldInfo();
				cp_field_info.Name     = field_info.Name;
				// Fields without the attribute keep Int32.MaxValue, so when any field has an Order
				// they sort after all ordered fields.
				cp_field_info.Order    = Int32.MaxValue;
				cp_field_info.FieldInfo = field_info;

				// パラメタを探索 シリアラズフィールド属性がついてたらタグや順序を拾う
				var custom_attributes = field_info.GetCustomAttributes( typeof(CpSerializeFieldAttribute), false );
				if( custom_attributes.Length > 0 && custom_attributes[ 0 ] is CpSerializeFieldAttribute ) 
				{
					is_order = true;
					var serialize_field_attribute = custom_attributes[ 0 ] as CpSerializeFieldAttribute;
					// A null attribute Name keeps the real field name.
					cp_field_info.Name  = serialize_field_attribute.Name ?? field_info.Name;
					cp_field_info.Order = serialize_field_attribute.Order;
				}

				list.Add( cp_field_info );
			}

			// 名前, 順序でソート
			if( is_order )
			{
				// With at least one attributed field the Order values decide the sequence;
				// otherwise ordinal name order gives a sequence that does not depend on culture.
				list.Sort( delegate( CpFieldInfo x, CpFieldInfo y ) { return x.Order.CompareTo( y.Order ); } );
			}
			else
			{
				list.Sort( delegate( CpFieldInfo x, CpFieldInfo y ) { return StringComparer.Ordinal.Compare( x.Name, y.Name ); } );
			}

			return list;
		}

		
		/* デバッグなど */

		public static string Dump( string file_path )
		{
			// Returns an empty string for an empty path or a missing file.
			if( string.IsNullOrEmpty( file_path ) || !System.IO.File.Exists( file_path ) ) return string.Empty;

			var fs    = new FileStream( file_path, System.IO.FileMode.Open );
			var ret = Dump( fs );
			fs.Close();

			return ret;
		}

		public static string Dump( byte[] buffer )
		{
			if( buffer == null ) return string.Empty;
			var ms  = new System.IO.MemoryStream( buffer );
			var ret = Dump( ms );
			ms.Close();

			return ret;
		}

		/// <summary>
		/// Walks the stream header by header from the current position and lists each item's
		/// format, content, offset and byte length, then restores the position. Containers show
		/// only their counts, and their elements appear as the following entries.
		/// </summary>
		public static string Dump( Stream stream )
		{
			// A stream that cannot read or seek gives an empty string, since the position has to
			// be restored at the end.
			if( stream == null || !stream.CanRead || !stream.CanSeek ) return string.Empty;


			var dump_strings = new StringBuilder( kDumpStringBufferSize );
			
			int dump_count = 0;
			dump_strings.Append( "========== Message Pack Dump ==========\n" );
			var in_pos = stream.Position;

			while( stream.Position < stream.Length )
			{
				var before_pos = stream.Position;

				SByte param   = 0;
				// Each pass consumes exactly one header and its payload, so the next pass starts
				// at the next item.
				var   format  = GetPackFormat( stream, out param );
				var   content = DumpGetData( stream, format, param );
				dump_count++;

				dump_strings.AppendFormat( "{0,-10}: {1}\n", "Format",  format );
				dump_strings.AppendFormat( "{0,-10}: {1}\n", "Content", content );
				dump_strings.AppendFormat( "{0,-10}: {1:N0} byte\n", "Offset", before_pos );
				dump_strings.AppendFormat( "{0,-10}: {1:N0} byte\n", "Length", stream.Position - before_pos );
				dump_strings.Append( "---------------------------------------\n" );
			}

			// An empty stream leaves dump_count at zero, and 0.0/0.0 makes the average NaN.
			double average = (double)stream.Length / (double)dump_count;
			// Pack Size is the whole stream length even if the dump began part way through.
			dump_strings.AppendFormat( "{0,-20}: {1:N0} byte\n", "Pack Size",           stream.Length );
			dump_strings.AppendFormat( "{0,-20}: {1:N0}\n",      "Data count",          dump_count );
			dump_strings.AppendFormat( "{0,-20}: {1:N3} byte\n", "Data Length Average", average );
			dump_strings.Append( "=======================================\n" );

			stream.Seek( in_pos, SeekOrigin.Begin );
			return dump_strings.ToString();
		}

		/// <summary>
		/// Reads one item's payload and turns it into display text; arrays and maps consume only
		/// their length fields.
		/// </summary>
		static string DumpGetData( Stream stream, PackFormat format, SByte param )
		{
			if( format == PackFormat.NeverUsed ) return "NeverUsed";
			else if( format == PackFormat.Nil  ) return "null";

			if     ( IsPrimitiveFormat( format ) ) return UnpackPrimitive( stream, format, param ).ToString();
			else if( IsArrayFormat( format ) )     
			{
				int length = ReadLength( stream, format, param );
				return string.Format( "Element count {0}", length ); 
			}
			else if( IsMapFormat( format ) )       
			{
				int length = ReadLength( stream, format, param );
				return string.Format( "Pair count {0}", length );
			}
			else if( IsStringFormat( format ) )    
			{
				var result = UnpackString( stream, format, param );
				// Newlines are removed before truncation, so "ab\ncd" with a length of 3 shows
				// "abc".
				if( dump_string_erase_newline_ ) result = result.Replace( "\r", string.Empty ).Replace( "\n", string.Empty );
				return string.Format( "\"{0}\"", result.Substring( 0, Math.Min( result.Length, dump_string_length_ ) ) );
			}
			else if( IsBinaryFormat( format ) ) 
			{
				return string.Format( "Length {0:N0} byte", UnpackBinary( stream, format, param ).Length );
			}
			// Formats with no branch, such as Ext, return an empty string without reading their
			// payload, so the next pass starts inside that data.
			return string.Empty;
		}
	}
}
