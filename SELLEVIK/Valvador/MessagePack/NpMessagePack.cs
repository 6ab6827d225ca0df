/*
 * Serializes .NET values into a MessagePack byte layout in a MemoryStream and reads them back
 * toward a requested type. Pack dispatches on the runtime type to the primitive, string, binary,
 * list, dictionary or reflected-field writer, and each writer ends in StreamWrite, which emits the
 * header byte and the big-endian payload. Unpack reads one header byte and lets IsPackFormat
 * classify it together with the target type. It then calls the matching reader, which recurses for
 * array elements, map entries and object fields. Length-prefixed readers pass their counts through
 * CheckCount before allocating, and packing and unpacking share one per-instance cache of each
 * type's public instance fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System;
using System.Text;
using Valvador.MessagePack;
using FieldInfo = System.Reflection.FieldInfo;

namespace Valvador.MessagePack
{
	public class NpMessagePack
	{
		/// <summary>
		/// Reader category that IsPackFormat assigns and Unpack switches on; Custom marks a map
		/// that is read into an object's fields instead of into a dictionary.
		/// </summary>
		private enum NpMsgObjectType : byte
		{
			Null = 0,
			Primitive = (0x1 << 0),
			Array = (0x1 << 1),
			Map = (0x1 << 2),
			String = (0x1 << 3),
			Binary = (0x1 << 4),
			/// <summary>
			/// Serializable and Original Class
			/// </summary>
			Custom = (0x1 << 5),
		}
		
		/// <summary>
		/// Header byte values. Fix forms such as Fixmap, Fixarray and Fixstr are base values whose
		/// low bits hold a count, and a fixint header is the value itself.
		/// </summary>
		private enum NpMsgPackFormat : byte
		{
			//Primitive(Positive FixNum)
			PositiveFixint = 0x00,
			//Map(FixMap)
			Fixmap = 0x80,
			//Array(FixArray)
			Fixarray = 0x90,
			//String(FixStr)
			Fixstr = 0xa0,
			//Primitive(Nil)
			Nil = 0xc0,
			//Primitive(Never)
			Neverused = 0xc1,
			//Primitive(false)
			False = 0xc2,
			//Primitive(true)
			True = 0xc3,
			//Binary 8
			Bin8 = 0xc4,
			//Binary 16
			Bin16 = 0xc5,
			//Binary 32
			Bin32 = 0xc6,
			//Ext 8
			Ext8 = 0xc7,
			//Ext 16
			Ext16 = 0xc8,
			//Ext 32
			Ext32 = 0xc9,
			//Float32
			Float32 = 0xca,
			//Float64
			Float64 = 0xcb,
			//uint 8
			Uint8 = 0xcc,
			//uint 16
			Uint16 = 0xcd,
			//uint 32
			Uint32 = 0xce,
			//uint 64
			Uint64 = 0xcf,
			//int 8
			Int8 = 0xd0,
			//int 16
			Int16 = 0xd1,
			//int 32
			Int32 = 0xd2,
			//int 64
			Int64 = 0xd3,

			/// <summary>
			/// The fixext and ext headers are read as byte arrays holding the payload without its
			/// type code.
			/// </summary>
			Fixext1 = 0xd4,
			Fixext2 = 0xd5,
			Fixext4 = 0xd6,
			Fixext8 = 0xd7,
			Fixext16 = 0xd8,
			
			//String(Str 8)
			Str8 = 0xd9,
			//String(Str 16)
			Str16 = 0xda,
			//String(Str 32)
			Str32 = 0xdb,
			// Array(Array16)
			Array16 = 0xdc,
			// Array(Array32)
			Array32 = 0xdd,
			// Map(Map16)
			Map16 = 0xde,
			// Map(Map32)
			Map32 = 0xdf,
			// Primitive(Negative FixNum)
			NegativeFixint = 0xe0
		}
		
		/// <summary>
		/// Filled lazily on the first pack or unpack of each type and then reused in both
		/// directions, so a type's field list and order stay fixed for this instance.
		/// </summary>
		private Dictionary<System.Type, List<NpFieldInfo>> mInfoCache = null;
		private readonly System.Text.Encoding NOT_BOM_UTF8_ENCODING = new System.Text.UTF8Encoding( false );

		/// <summary>
		/// Name is copied from the field's own name, so map keys must equal field names exactly,
		/// case included.
		/// </summary>
		private class NpFieldInfo
		{
			public string Name = "";
			public FieldInfo FieldInfo = null;
		}

		public NpMessagePack()
		{
			mInfoCache = new Dictionary<Type, List<NpFieldInfo>>();
		}

		/// <summary>
		/// Appends one encoded value to stream. A null stream makes the call do nothing, and a null
		/// value writes the single nil byte 0xc0.
		/// </summary>
		public void Pack( object data, MemoryStream stream )
		{
			if( stream == null )
			{
				return;
			}

			if( data == null )
			{
				stream.WriteByte((byte)NpMsgPackFormat.Nil);
				return;
			}

			if (data.GetType().IsPrimitive)
			{
				PackPrimitive (data, stream);
			}
			else if (data is string)
			{
				PackString (data as string, stream);
			}
			else if (data is byte[])
			{
				PackBinary (data as byte[], stream);
			}
			else if (data is IList)
			{
				PackArray (data as IList, stream);
			}
			else if (data is IDictionary)
			{
				PackMap(data as IDictionary, stream);
			}
			else
			{
				//custom
				CustomDataPack(data, stream);
			}
		}

		/// <summary>
		/// Deserialize bytes to object.
		/// </summary>
		/// <returns>Deserialized object</returns>
		/// <param name="buffer">Serialized data bytes</param>
		/// <typeparam name="T">Deserialized type</typeparam>
		public T Unpack<T>(byte[] buffer)
		{
			object ret;
			if (buffer == null) 
			{
				ret = null;
			}
			else 
			{
				MemoryStream stream = new MemoryStream (buffer);
				ret = Unpack (stream, typeof(T));
				stream.Close ();
			}
			// ChangeType widens the reader's own type: fixint 5 comes back as sbyte and becomes
			// int for Unpack<int>. When the buffer is null, it returns null for reference types
			// and throws InvalidCastException for a non-nullable value type.
			return (T) Convert.ChangeType(ret, typeof(T));
		}

		/// <summary>
		/// Deserialize bytes to object.
		/// </summary>
		/// <returns>Deserialized object</returns>
		/// <param name="buffer">Serialized data bytes</param>
		public object Unpack( byte[] buffer, Type type )
		{
			object ret;
			if( buffer == null )
			{
				ret = null;
			}
			else 
			{
				MemoryStream stream = new MemoryStream( buffer );
				ret = Unpack ( stream, type );
				stream.Close ();
			}
			// No conversion happens here, so a fixint read with typeof(int) still returns a boxed
			// sbyte; the type only steers how maps, arrays and objects are read.
			return ret;
		}

		/// <summary>
		/// Reads exactly one value. The header byte alone, together with the expected type, decides
		/// how the rest is read. Binary and ext headers are read as byte arrays.
		/// </summary>
		private object Unpack( MemoryStream stream, Type type )
		{
			NpMessagePack.NpMsgPackFormat header = (NpMessagePack.NpMsgPackFormat)stream.ReadByte();
			NpMessagePack.NpMsgObjectType	objectType;
			NpMsgPackFormat format = this.IsPackFormat(type, (byte) header, out objectType );

			switch (objectType)
			{
			case NpMessagePack.NpMsgObjectType.Null:
				return null;
			case NpMessagePack.NpMsgObjectType.Primitive:
				// The header is passed as sbyte so that fix forms can take a value or count from
				// its bits; for example, 0xa5 gives a fixstr of length 5.
				return this.UnpackPrimitive( stream, format, (sbyte)header );

			case NpMessagePack.NpMsgObjectType.Map:
				return this.UnpackMap( stream, format, (sbyte)header, type );

			case NpMessagePack.NpMsgObjectType.String:
				return this.UnpackString( stream, format, (sbyte)header );
			case NpMessagePack.NpMsgObjectType.Array:
				return this.UnpackArray( stream, format, (sbyte)header, type );

			case NpMessagePack.NpMsgObjectType.Binary:
				return this.UnpackBinary( stream, format );

			case NpMessagePack.NpMsgObjectType.Custom:
				return this.UnpackCustomData( stream, format, (sbyte)header, type );
			}
			return null;
		}

		/// <summary>
		/// Maps a header byte to its format and reader category. The bit-pattern fix ranges are
		/// tested before the exact header values, and the target type only decides whether a map
		/// becomes a dictionary or an object.
		/// </summary>
		private NpMessagePack.NpMsgPackFormat IsPackFormat(Type type, byte formatType, out NpMessagePack.NpMsgObjectType objectType )
		{
			// Top three bits 111: headers 0xe0-0xff are negative fixints, -32 to -1.
			if( (formatType>>5) == 0x7 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.NegativeFixint;
			}
			// High bit clear: 0x00-0x7f is a positive fixint whose byte is its value.
			if( (formatType>>7) == 0 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.PositiveFixint;
			}
			if( (formatType>>4) == 0x8 )
			{
				// A fixmap (0x80-0x8f) becomes a dictionary for IDictionary or object targets; any
				// other target is filled field by field.
				if (typeof(IDictionary).IsAssignableFrom(type) || type == typeof(object))
				{
					objectType = NpMessagePack.NpMsgObjectType.Map;
				}
				else
				{
					objectType = NpMessagePack.NpMsgObjectType.Custom;
				}
				return NpMessagePack.NpMsgPackFormat.Fixmap;
			}
			if( (formatType>>4) == 0x9 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Array;
				return NpMessagePack.NpMsgPackFormat.Fixarray;
			}
			// Top three bits 101 mark a fixstr, headers 0xa0-0xbf.
			if( (formatType>>5) == 0x5 )
			{
				objectType = NpMessagePack.NpMsgObjectType.String;
				return NpMessagePack.NpMsgPackFormat.Fixstr;
			}
			if( formatType == 0xc0 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Null;
				return NpMessagePack.NpMsgPackFormat.Nil;
			}
			if( formatType == 0xc2 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.False;
			}
			if( formatType == 0xc3 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.True;
			}
			if( formatType == 0xc4 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Binary;
				return NpMessagePack.NpMsgPackFormat.Bin8;
			}
			if( formatType == 0xc5 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Binary;
				return NpMessagePack.NpMsgPackFormat.Bin16;
			}
			if( formatType == 0xc6 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Binary;
				return NpMessagePack.NpMsgPackFormat.Bin32;
			}
			// Ext and fixext headers are returned as themselves, so that UnpackBinary can derive
			// fixext sizes from the header value.
			if( ( formatType >= 0xc7 && formatType <= 0xc9 ) || ( formatType >= 0xd4 && formatType <= 0xd8 ) )
			{
				objectType = NpMessagePack.NpMsgObjectType.Binary;
				return (NpMessagePack.NpMsgPackFormat)formatType;
			}
			if( formatType == 0xca )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.Float32;
			}
			if( formatType == 0xcb )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.Float64;
			}
			if( formatType == 0xcc )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.Uint8;
			}
			if( formatType == 0xcd )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.Uint16;
			}
			if( formatType == 0xce )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.Uint32;
			}
			if( formatType == 0xcf )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.Uint64;
			}
			if( formatType == 0xd0 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.Int8;
			}
			if( formatType == 0xd1 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.Int16;
			}
			if( formatType == 0xd2 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.Int32;
			}
			if( formatType == 0xd3 )
			{
				objectType = NpMessagePack.NpMsgObjectType.Primitive;
				return NpMessagePack.NpMsgPackFormat.Int64;
			}
			if( formatType == 0xd9 )
			{
				objectType = NpMessagePack.NpMsgObjectType.String;
				return NpMessagePack.NpMsgPackFormat.Str8;
			}
			if( formatType == 0xda )
			{
				objectType = NpMessagePack.NpMsgObjectType.String;
				return NpMessagePack.NpMsgPackFormat.Str16;
			}
			if( formatType == 0xdb )
			{
				objectType = NpMessagePack.NpMsgObjectType.String;
				return NpMessagePack.NpMsgPackFormat.Str32;
			}
			if( formatType == 0xdc )
			{
				objectType = NpMessagePack.NpMsgObjectType.Array;
				return NpMessagePack.NpMsgPackFormat.Array16;
			}
			if( formatType == 0xdd )
			{
				objectType = NpMessagePack.NpMsgObjectType.Array;
				return NpMessagePack.NpMsgPackFormat.Array32;
			}
			if( formatType == 0xde || formatType == 0xdf )
			{
				// Unlike fixmap, map16 and map32 become dictionaries only for IDictionary targets,
				// so an object target is routed to the custom reader.
				if (typeof(IDictionary).IsAssignableFrom(type))
				{
					objectType = NpMessagePack.NpMsgObjectType.Map;
				}
				else
				{
					objectType = NpMessagePack.NpMsgObjectType.Custom;
				}
				return (NpMessagePack.NpMsgPackFormat)formatType;
			}

			// 0xc1 is the only header that reaches this point, and it is read as nil.
			objectType = NpMessagePack.NpMsgObjectType.Null;
			return NpMessagePack.NpMsgPackFormat.Nil;
		}

		#region Primitive

		/// <summary>
		/// Uses a fixint when the integer fits, otherwise the typed header of its CLR type: int 5 →
		/// 05, int -5 → fb, int 200 → d2 00 00 00 c8, true → c3.
		/// </summary>
		private void PackPrimitive( object data, MemoryStream stream )
		{
			TypeCode typeCode = Type.GetTypeCode(data.GetType());
			if( this.PackNegative(data, typeCode, stream) )
			{
				return;
			}
			if( this.PackPositive(data, typeCode, stream) )
			{
				return;
			}

			switch( typeCode )
			{
			case TypeCode.Boolean:
				if ((bool)data)
				{
					this.StreamWrite (data, NpMsgPackFormat.True, stream);
				}
				else
				{
					this.StreamWrite (data, NpMsgPackFormat.False, stream);
				}
				break;
			// char goes out as a 16-bit unsigned code unit and reads back as ushort; a char field
			// recovers it through CastPrimitive.
			case TypeCode.Char:
				this.StreamWrite (data, NpMsgPackFormat.Uint16, stream);
				break;

			case TypeCode.SByte:
				this.StreamWrite (data, NpMsgPackFormat.Int8, stream);
				break;
			case TypeCode.Byte:
				this.StreamWrite (data, NpMsgPackFormat.Uint8, stream);
				return;
			
			case TypeCode.Int16:
				this.StreamWrite (data, NpMsgPackFormat.Int16, stream);
				break;

			case TypeCode.Int32:
				this.StreamWrite (data, NpMsgPackFormat.Int32, stream);
				break;

			case TypeCode.Int64:
				this.StreamWrite (data, NpMsgPackFormat.Int64, stream);
				break;

			case TypeCode.UInt16:
				this.StreamWrite (data, NpMsgPackFormat.Uint16, stream);
				break;

			case TypeCode.UInt32:
				this.StreamWrite (data, NpMsgPackFormat.Uint32, stream);
				break;

			case TypeCode.UInt64:
				this.StreamWrite (data, NpMsgPackFormat.Uint64, stream);
				break;

			case TypeCode.Single:
				this.StreamWrite (data, NpMsgPackFormat.Float32, stream);
				break;

			case TypeCode.Double:
				this.StreamWrite (data, NpMsgPackFormat.Float64, stream);
				break;
			}
		}

		/// <summary>
		/// Returns the CLR type of the wire format, not the caller's type. Fixints are the header
		/// itself as sbyte (0x7f → 127, 0xfb → -5), and typed forms read their big-endian payload.
		/// </summary>
		private object UnpackPrimitive( MemoryStream stream, NpMsgPackFormat format, sbyte param )
		{
			switch( format )
			{
			case NpMsgPackFormat.PositiveFixint:
				return param;
			case NpMsgPackFormat.NegativeFixint:
				return param;
			case NpMsgPackFormat.False:
				return false;
			case NpMsgPackFormat.True:
				return true;
			case NpMsgPackFormat.Int8:
				return (sbyte)stream.ReadByte();
			case NpMsgPackFormat.Uint8:
				return (byte)stream.ReadByte();
			case NpMsgPackFormat.Int16:
				return (short)this.GetInteger( stream, 2 );
			case NpMsgPackFormat.Uint16:
				return (ushort)this.GetInteger( stream, 2 );
			case NpMsgPackFormat.Int32:
				return (int)this.GetInteger( stream, 4 );
			case NpMsgPackFormat.Uint32:
				return (uint)this.GetInteger( stream, 4 );
			case NpMsgPackFormat.Int64:
				return (long)this.GetInteger( stream, 8 );
			case NpMsgPackFormat.Uint64:
				return (ulong)this.GetInteger( stream, 8 );
			case NpMsgPackFormat.Float32:
				return (float)this.GetFloat( stream, 4 );
			case NpMsgPackFormat.Float64:
				return (double)this.GetFloat( stream, 8 );
			}
			return null;
		}
	
		#endregion

		#region Primitive Internal
	
		/// <summary>
		/// Accepts signed integers from -31 to -1 only, so -32 and lower take typed headers.
		/// IsSignedInteger is tested first, so Convert.ToInt64 never sees a ulong above
		/// long.MaxValue, which would throw OverflowException.
		/// </summary>
		private bool PackNegative( object data, TypeCode typeCode, MemoryStream stream )
		{
			if( IsSignedInteger(typeCode) && Convert.ToInt64( data ) < 0 && Convert.ToInt64( data ) > -32 )
			{
				this.StreamWrite( data, NpMsgPackFormat.NegativeFixint, stream );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Accepts integers 0 to 127. For signed types, the ToInt64 &gt;= 0 test runs before
		/// Convert.ToUInt64, which would throw OverflowException on a negative value. Unsigned
		/// types skip ToInt64, so a large ulong cannot overflow it.
		/// </summary>
		private bool PackPositive( object data, TypeCode typeCode, MemoryStream stream )
		{
			if( IsInteger (typeCode) && ( !IsSignedInteger(typeCode) || Convert.ToInt64( data ) >= 0 ) && Convert.ToUInt64( data ) >= 0 && Convert.ToUInt64( data ) <= 127 )
			{
				this.StreamWrite( data, NpMsgPackFormat.PositiveFixint, stream );
				return true;
			}
			return false;
		}

		private bool IsSignedInteger( TypeCode type_code )
		{
			return ( type_code == TypeCode.SByte || 
				type_code == TypeCode.Int16 || 
				type_code == TypeCode.Int32 || 
				type_code == TypeCode.Int64 );
		}

		private bool IsInteger( TypeCode type_code )
		{
			return ( type_code == TypeCode.SByte || type_code == TypeCode.Int16 || type_code == TypeCode.Int32 || type_code == TypeCode.Int64 ||
				type_code == TypeCode.Byte || type_code == TypeCode.UInt16 || type_code == TypeCode.UInt32 || type_code == TypeCode.UInt64 );
		}

		/// <summary>
		/// Reads size big-endian bytes and zero-extends them into a long; on little-endian hosts,
		/// Reverse puts them in the low bytes. Callers cast back to the real width to restore the
		/// sign: Int16 bytes ff fe give 65534, and (short) makes that -2.
		/// </summary>
		private long GetInteger( MemoryStream stream, int size )
		{
			byte[] buffer = new byte[8];
			byte[] bytes = new byte[size];
			Array.Clear ( buffer, 0, buffer.Length );
			stream.Read ( bytes, 0, size );
			//エンディアンの調整
			this.Reverse(bytes).CopyTo( buffer, 0 );
			return BitConverter.ToInt64( buffer, 0 );
		}

		/// <summary>
		/// Handles bytes the same way as GetInteger, then reinterprets the low bytes: size 4 gives
		/// a float, and any other size gives a double.
		/// </summary>
		private object GetFloat( MemoryStream stream, int size )
		{
			byte[] buffer = new byte[8];
			byte[] bytes = new byte[size];
			Array.Clear ( buffer, 0, buffer.Length );
			stream.Read ( bytes, 0, size );
			//エンディアンの調整
			this.Reverse(bytes).CopyTo( buffer, 0 );

			if ( size == 4 )
			{
				return BitConverter.ToSingle( buffer, 0 );
			}
			else
			{
				return BitConverter.ToDouble( buffer, 0 );
			}
		}

		#endregion

		#region String

		/// <summary>
		/// Every string uses str32 whatever its length: header db, a 4-byte big-endian byte count,
		/// then the UTF-8 bytes, so "ab" → db 00 00 00 02 61 62.
		/// </summary>
		private void PackString( string data, MemoryStream stream )
		{
			this.StreamWrite( NOT_BOM_UTF8_ENCODING.GetBytes( data ), NpMsgPackFormat.Str32, stream );
		}

		/// <summary>
		/// Accepts fixstr, str8, str16 and str32. A str32 length above int.MaxValue turns negative
		/// in the int cast, and CheckCount then throws EndOfStreamException, as it does for any
		/// length beyond the bytes left.
		/// </summary>
		private string UnpackString( MemoryStream stream, NpMsgPackFormat format, sbyte param )
		{
			int count = 0;
			byte[] header = new byte[8];
			byte[] bytes = null;
			Array.Clear ( header, 0, header.Length );
			switch( format )
			{
			case NpMsgPackFormat.Fixstr:
				// Fixstr holds its length in the low five bits, 0 to 31.
				count = param & 0x1f;
				break;
			case NpMsgPackFormat.Str8:
				bytes = new byte[1];
				stream.Read( bytes, 0, 1 );
				this.Reverse(bytes).CopyTo( header, 0 );
				count = (int)BitConverter.ToInt64(header, 0);
				break;
			case NpMsgPackFormat.Str16:
				bytes = new byte[2];
				stream.Read( bytes, 0, 2);
				this.Reverse(bytes).CopyTo( header, 0);
				count = (int)BitConverter.ToInt64(header, 0);
				break;
			case NpMsgPackFormat.Str32:
				bytes = new byte[4];
				stream.Read( bytes, 0, 4 );
				this.Reverse(bytes).CopyTo( header, 0 );
				count = (int)BitConverter.ToInt64(header, 0);
				break;
			}
			
			count = this.CheckCount( stream, count );
			byte[] buffer = new byte[count];
			stream.Read( buffer, 0, count );
			return NOT_BOM_UTF8_ENCODING.GetString( buffer );
		}

		#endregion
	
		#region Binary

		/// <summary>
		/// Writes the bytes under the same str32 header and 4-byte length prefix that strings use.
		/// </summary>
		public void PackBinary( byte[] data, MemoryStream stream )
		{
			this.StreamWrite( data, NpMsgPackFormat.Str32, stream );
		}

		/// <summary>
		/// Bin and ext forms read a 1, 2 or 4 byte big-endian length. Fixext sizes come from the
		/// header as 1 &lt;&lt; (header - 0xd4), so d4 → 1, d6 → 4 and d8 → 16.
		/// </summary>
		private byte[] UnpackBinary( MemoryStream stream, NpMsgPackFormat format )
		{
			int count = 0;
			switch( format )
			{
			case NpMsgPackFormat.Bin8:
			case NpMsgPackFormat.Ext8:
				count = (int)this.GetInteger( stream, 1 );
				break;
			case NpMsgPackFormat.Bin16:
			case NpMsgPackFormat.Ext16:
				count = (int)this.GetInteger( stream, 2 );
				break;
			case NpMsgPackFormat.Bin32:
			case NpMsgPackFormat.Ext32:
				count = (int)this.GetInteger( stream, 4 );
				break;
			default:
				count = 1 << ( (int)format - (int)NpMsgPackFormat.Fixext1 );
				break;
			}
			// Bin headers c4-c6 sit below Ext8, so only ext and fixext reads consume and discard
			// the extra type byte, which comes after any length.
			if( format >= NpMsgPackFormat.Ext8 )
			{
				// ext type code
				stream.ReadByte();
			}
			// The count is checked against the bytes left before allocating, so a corrupt length
			// throws EndOfStreamException instead of allocating a huge buffer.
			count = this.CheckCount( stream, count );
			byte[] buffer = new byte[count];
			stream.Read( buffer, 0, count );
			return buffer;
		}

		#endregion

		#region Array
		 
		/// <summary>
		/// Always uses array32: header dd and a 4-byte count, then each element through Pack, so
		/// nested values recurse. An empty list is dd 00 00 00 00.
		/// </summary>
		private void PackArray( IList data, MemoryStream stream )
		{
			this.StreamWrite( data.Count, NpMsgPackFormat.Array32, stream );
			for (int i = 0; i < data.Count; i++)
			{
				this.Pack( data[i], stream );
			}
		}

		/// <summary>
		/// Reads the element count from the fixarray low four bits or from a 2 or 4 byte big-endian
		/// field, then unpacks each element toward the element type that GetListInstance reports.
		/// </summary>
		private object UnpackArray( MemoryStream stream, NpMsgPackFormat format, sbyte param, Type type )
		{
			byte[] header = new byte[8];
			byte[] bytes = null;
			int count = 0;
			Array.Clear( header, 0, header.Length );
			switch( format )
			{
			case NpMsgPackFormat.Fixarray:
				count = param & 0xf;
				break;
			case NpMsgPackFormat.Array16:
				bytes = new byte[2];
				stream.Read( bytes, 0, 2 );
				this.Reverse(bytes).CopyTo( header, 0 );
				count = (int)BitConverter.ToInt64(header, 0);
				break;
			case NpMsgPackFormat.Array32:
				bytes = new byte[4];
				stream.Read( bytes, 0, 4 );
				this.Reverse(bytes).CopyTo( header, 0 );
				count = (int)BitConverter.ToInt64(header, 0);
				break;
			}

			count = this.CheckCount( stream, count );
			Type elementType = type;
			// The returned collection already holds count default entries, which is why elements
			// are assigned by index instead of added.
			IList ret = this.GetListInstance(ref elementType, count );
			for (int i = 0; i < count; i++)
			{
				object data = Unpack( stream, elementType );
				try 
				{
					// Converts from the reader's type, for example sbyte 5 to int for a List<int>;
					// when ChangeType throws InvalidCastException, the value is stored as read.
					ret[i] = Convert.ChangeType(data, elementType);
				}
				catch( InvalidCastException )
				{
					ret[i] = data;
				}
			}
			return ret;
		}

		/// <summary>
		/// A non-array target gets a List&lt;T&gt; built from a default-filled T[readSize], so the
		/// list starts with readSize entries. T is the first generic argument, or the target type
		/// itself when it is not generic (typeof(object) yields List&lt;object&gt;), and T is
		/// passed back through the ref. An array target gets a new array of readSize slots.
		/// </summary>
		private IList GetListInstance(ref Type elementType, int readSize)
		{
			if( elementType.GetElementType() ==  null )
			{
				//リストの場合
				if (elementType.IsGenericType)
				{
					elementType = elementType.GetGenericArguments()[0];
				}
				if( elementType == null )
				{
					elementType = typeof(object);
				}
				System.Type list_type = typeof(List<>).MakeGenericType( elementType );
				return Activator.CreateInstance( list_type, new object[]{Array.CreateInstance(elementType, readSize)} ) as IList;
			}
			else
			{
				//配列の場合
				return Activator.CreateInstance( elementType, new object[]{readSize} ) as IList;
			}
		}

		#endregion

		#region Map(Dictionary)

		/// <summary>
		/// Always uses map32: header df and a 4-byte entry count, then each key followed by its
		/// value, in the dictionary's enumeration order.
		/// </summary>
		private void PackMap( IDictionary data, MemoryStream stream )
		{
			this.StreamWrite( data.Count, NpMessagePack.NpMsgPackFormat.Map32, stream );
			foreach( DictionaryEntry de in data)
			{
				//KeyとValue
				this.Pack( de.Key, stream );
				this.Pack( de.Value, stream );
			}
		}

		/// <summary>
		/// Builds a Dictionary typed from the target's first two generic arguments, or object when
		/// they are absent. Each key and value passes through CastPrimitive, so a fixint key read
		/// as sbyte fits a Dictionary&lt;int, …&gt;; a repeated key makes Add throw
		/// ArgumentException.
		/// </summary>
		private object UnpackMap( MemoryStream stream, NpMsgPackFormat format, sbyte param, Type type )
		{
			Type key_type = typeof(object);
			Type val_type = typeof(object);
			if (type.IsGenericType)
			{
				Type[] generics = type.GetGenericArguments();
				if (generics.Length >= 1)
				{
					key_type = generics[0];
				}
				if (generics.Length >= 2)
				{
					val_type = generics[1];
				}
			}
			int count = 0;
			byte[] header = new byte[8];
			byte[] bytes = null;
			Array.Clear( header, 0, header.Length );
			switch( format )
			{
			case NpMsgPackFormat.Fixmap:
				count = param & 0xf;
				break;
			case NpMsgPackFormat.Map16:
				bytes = new byte[2];
				stream.Read( bytes, 0, 2 );
				this.Reverse(bytes).CopyTo( header, 0 );
				count = (int)BitConverter.ToInt64(header, 0);
				break;
			case NpMsgPackFormat.Map32:
				bytes = new byte[4];
				stream.Read( bytes, 0, 4 );
				this.Reverse(bytes).CopyTo( header, 0 );
				count = (int)BitConverter.ToInt64(header, 0);
				break;
			}

			count = this.CheckCount( stream, count );
			IDictionary dic = Activator.CreateInstance( typeof( Dictionary<,> ).MakeGenericType( key_type, val_type ) ) as IDictionary;
			for( int i = 0; i < count; ++i )
			{
				object key = this.CastPrimitive( this.Unpack( stream, key_type ), Type.GetTypeCode( key_type ) );
				object val = this.CastPrimitive( this.Unpack( stream, val_type ), Type.GetTypeCode( val_type ) );
				dic.Add( key, val );
			}
			return dic;
		}

		#endregion

		#region Custom Data

		/// <summary>
		/// Emits the field count in the smallest map header, then name/value pairs in cached field
		/// order. Static fields are left out.
		/// </summary>
		private void CustomDataPack( object data, MemoryStream stream )
		{
			Type type = data.GetType();

			List<NpFieldInfo> fieldInfo = null;
			if (mInfoCache.TryGetValue(type, out fieldInfo))
			{
			}
			else
			{
				fieldInfo = this.CustomDataGetFiled(type);
				mInfoCache.Add(type, fieldInfo);
			}
			NpMsgPackFormat format;
			// For example, 3 fields give the single byte 83, and 20 fields give de 00 14.
			if( fieldInfo.Count <= 0x0f )
			{
				format = NpMsgPackFormat.Fixmap;
			}
			else if( fieldInfo.Count <= 0xffff )
			{
				format = NpMsgPackFormat.Map16;
			}
			else
			{
				format = NpMsgPackFormat.Map32;
			}
			this.StreamWrite( fieldInfo.Count, format, stream );

			for( int i = 0; i < fieldInfo.Count; ++i )
			{
				NpFieldInfo info = fieldInfo[i];

				this.PackString( info.Name, stream );
				this.Pack( info.FieldInfo.GetValue( data ), stream );
			}
		}

		/// <summary>
		/// Creates the target through Activator.CreateInstance, which needs a parameterless
		/// constructor, then fills the fields whose names match decoded keys. Fields with no key in
		/// the data keep whatever their initializers set, such as null or 0.
		/// </summary>
		private object UnpackCustomData( MemoryStream stream, NpMsgPackFormat format, sbyte param, Type type )
		{
			List<NpFieldInfo> fieldInfo = null;
			if (mInfoCache.TryGetValue(type, out fieldInfo))
			{
			}
			else
			{
				fieldInfo = this.CustomDataGetFiled(type);
				mInfoCache.Add(type, fieldInfo);
			}

			object ret = Activator.CreateInstance( type );
			byte[] buffer = new byte[8];
			byte[] bytes = null;
			Array.Clear( buffer, 0, buffer.Length );
			// map
			int count = 0;
			switch( format )
			{
			case NpMsgPackFormat.Fixmap:
				count = param & 0xf;
				break;
			case NpMsgPackFormat.Map16:
				bytes = new byte[2];
				stream.Read( bytes, 0, 2 );
				this.Reverse(bytes).CopyTo( buffer, 0 );
				count = (int)BitConverter.ToInt64( buffer, 0 );
				break;
			case NpMsgPackFormat.Map32:
				bytes = new byte[4];
				stream.Read( bytes, 0, 4 );
				this.Reverse(bytes).CopyTo( buffer, 0 );
				count = (int)BitConverter.ToInt64( buffer, 0 );
				break;
			}

			count = this.CheckCount( stream, count );
			for (int i = 0; i < count; ++i)
			{
				//文字列 - fieldの名前
				string name = (string)this.Unpack(stream, typeof(string));
				//対応するものを探す
				NpFieldInfo info = fieldInfo.Find((NpFieldInfo x)=>
				{
					return x.Name == name;
				});
				// A key with no matching field still has its value read as object and thrown away,
				// which keeps the stream aligned on the next key.
				if (info == null)
				{
					this.Unpack(stream, typeof(object));
				}
				else
				{
					// The field's type steers nested reads: a class field reads its map as that
					// class, and a List<T> field gets a List<T>.
					object data = this.Unpack( stream, info.FieldInfo.FieldType );
					// Numbers arrive in the wire format's type, for example sbyte for a fixint, so
					// CastPrimitive converts them to the field's type before SetValue.
					TypeCode typeCode = Type.GetTypeCode(info.FieldInfo.FieldType);
					//まずはvalueを変換
					object value = this.CastPrimitive(data, typeCode);
					info.FieldInfo.SetValue( ret, value );
				}
			}
			
			return ret;
		}

		/// <summary>
		/// The order follows GetFields, and it fixes the key order that CustomDataPack writes;
		/// properties are never serialized.
		/// </summary>
		private List<NpFieldInfo> CustomDataGetFiled(Type type)
		{
			//今回はpublicのみ扱う
			BindingFlags bind = BindingFlags.Instance | BindingFlags.Public;
			FieldInfo[] data = type.GetFields(bind);
			
			List<NpFieldInfo> ret = new List<NpFieldInfo>(data.Length);
			for (int i = 0; i < data.Length; ++i)
			{
				// A constant is no data: it can't be set back when unpacked.
				if (data[i].IsLiteral) continue;
				NpFieldInfo info = new NpFieldInfo();
				info.Name = data[i].Name;
				info.FieldInfo = data[i];
				ret.Add(info);
			}
			return ret;
		}

		#endregion

		/// <summary>
		/// Converts a decoded value to the primitive type named by typeCode through Convert; other
		/// type codes, such as String or Object, return the value unchanged. Convert turns null
		/// into zero or false here and throws OverflowException when a number does not fit, such as
		/// 300 into a byte.
		/// </summary>
		private object CastPrimitive(object data, TypeCode typeCode)
		{
			switch (typeCode)
			{
				case TypeCode.Boolean:
					return Convert.ToBoolean(data);
				case TypeCode.Char:
					return Convert.ToChar(data);
				case TypeCode.SByte:
					return Convert.ToSByte(data);
				case TypeCode.Byte:
					return Convert.ToByte(data);
				case TypeCode.Int16:
					return Convert.ToInt16(data);
				case TypeCode.UInt16:
					return Convert.ToUInt16(data);
				case TypeCode.Int32:
					return Convert.ToInt32(data);
				case TypeCode.UInt32:
					return Convert.ToUInt32(data);
				case TypeCode.Int64:
					return Convert.ToInt64(data);
				case TypeCode.UInt64:
					return Convert.ToUInt64(data);
				case TypeCode.Single:
					return Convert.ToSingle(data);
				case TypeCode.Double:
					return Convert.ToDouble(data);
				default:
					return data;
			}
		}

		#region ストリーム書き込みユーティリティ
		/// <summary>
		/// Writes the header byte, if any, then length bytes of big-endian payload. Fixint, fixmap and
		/// bool forms write only one combined byte. Unhandled formats write nothing.
		/// </summary>
		private void StreamWrite(object data, NpMsgPackFormat format, MemoryStream stream)
		{
			byte[] buf = null;
			int length = 0;
			switch (format)
			{
				// NegativeFixint
				case NpMsgPackFormat.NegativeFixint:
				{
					// The two's-complement low byte is the whole encoding and also its own header:
					// -5 → fb.
					long value = Convert.ToInt64(data);
					buf = new byte[] { Convert.ToByte(value & 0xff) };
					length = 1;
					break;
				}
				//PositiveFixint
				case NpMsgPackFormat.PositiveFixint:
				{
					ulong value = Convert.ToUInt64(data);
					buf = new byte[] { Convert.ToByte(value & 0xff) };
					length = 1;
					break;
				}

				//False,True
				case NpMsgPackFormat.False:
				case NpMsgPackFormat.True:
				{
					// The format value itself is the byte: c2 for false, c3 for true.
					buf = new byte[] { (byte) format };
					length = 1;
					break;
				}
				
				//Uint8
				case NpMsgPackFormat.Uint8:
				{
					stream.WriteByte((byte) format);
					buf = new byte[] { Convert.ToByte( data ) };
					length = 1;
					break;
				}
				//UInt16
				case NpMsgPackFormat.Uint16:
				{
					// Reverse turns BitConverter's bytes into big-endian order, as in every
					// multi-byte case below: ushort 258 → cd 01 02.
					stream.WriteByte((byte) format);
					buf = this.Reverse(BitConverter.GetBytes(Convert.ToUInt16(data)));
					length = 2;
					break;
				}
				//UInt32
				case NpMsgPackFormat.Uint32:
				{
					stream.WriteByte((byte) format);
					buf = this.Reverse(BitConverter.GetBytes(Convert.ToUInt32(data)));
					length = 4;
					break;
				}
				//UInt64
				case NpMsgPackFormat.Uint64:
				{
					stream.WriteByte((byte) format);
					buf = Reverse(BitConverter.GetBytes(Convert.ToUInt64(data)));
					length = 8;
					break;
				}
				
				
				//Int8
				case NpMsgPackFormat.Int8:
				{
					stream.WriteByte((byte) format);
					// unchecked keeps the sbyte's bits as a byte: -100 → d0 9c.
					buf = new byte[] { unchecked( (byte)Convert.ToSByte(data) ) };
					length = 1;
					break;
				}
				//Int16
				case NpMsgPackFormat.Int16:
				{
					stream.WriteByte((byte) format);
					buf = this.Reverse(BitConverter.GetBytes(Convert.ToInt16(data)));
					length = 2;
					break;
				}
				//Int32
				case NpMsgPackFormat.Int32:
				{
					stream.WriteByte((byte) format);
					buf = this.Reverse(BitConverter.GetBytes(Convert.ToInt32(data)));
					length = 4;
					break;
				}
				//Int64
				case NpMsgPackFormat.Int64:
				{
					stream.WriteByte((byte) format);
					buf = this.Reverse(BitConverter.GetBytes(Convert.ToInt64(data)));
					length = 8;
					break;
				}
				
				
				//float32
				case NpMsgPackFormat.Float32:
				{
					stream.WriteByte((byte)format );
					buf = this.Reverse( BitConverter.GetBytes( Convert.ToSingle( data ) ) );
					length = 4;
					break;
				}
				//float64
				case NpMsgPackFormat.Float64:
				{
					stream.WriteByte( (byte)format );
					buf = this.Reverse( BitConverter.GetBytes( Convert.ToDouble( data ) ) );
					length = 8;
					break;
				}
				
				// Array 16,32
				case NpMsgPackFormat.Array16:
				case NpMsgPackFormat.Array32:
				{
					// Both headers are followed by a 4-byte count; PackArray only passes Array32.
					stream.WriteByte((byte) format);
					buf = this.Reverse(BitConverter.GetBytes((int) data));
					length = 4;
					break;
				}
				//FixMap
				case NpMsgPackFormat.Fixmap:
				{
					// The header and count share one byte, 0x80 | count. Only the low four bits of
					// the count survive, which is why CustomDataPack uses this form only for
					// counts up to 15.
					buf = new byte[] { (byte)((byte) format | (Convert.ToByte(data) & 0x0f)) };
					length = 1;
					break;
				}
				// Map 16,32
				case NpMsgPackFormat.Map16:
				{
					stream.WriteByte((byte) format);
					// The boxed int count is unboxed, then narrowed to 2 bytes: 300 → de 01 2c.
					buf = this.Reverse(BitConverter.GetBytes((ushort)(int) data));
					length = 2;
					break;
				}
				case NpMsgPackFormat.Map32:
				{
					stream.WriteByte((byte) format);
					buf = this.Reverse(BitConverter.GetBytes((int) data));
					length = 4;
					break;
				}
				//Str(ing/Binary) 16,32
				case NpMsgPackFormat.Str8:
				case NpMsgPackFormat.Str16:
				case NpMsgPackFormat.Str32:
				{
					// Every string form writes a 4-byte big-endian length after its header;
					// PackString and PackBinary pass only Str32, with data as a byte[].
					byte[] bytes = (byte[])data;
					byte[] size = this.Reverse(BitConverter.GetBytes(bytes.Length));
					stream.WriteByte( (byte)format );
					stream.Write( size, 0, 4 );
					buf = bytes;
					length = bytes.Length;
					break;
				}
				//default
				default:
				{
					buf = new byte[0];
					length = 0;
					break;
				}
			}
			stream.Write(buf, 0, length);
		}
		#endregion


		/// <summary>
		/// Throws EndOfStreamException for a negative count or for one larger than the bytes left.
		/// For arrays, maps and objects it compares entry counts with bytes, which still bounds
		/// them because each entry takes at least one byte.
		/// </summary>
		private int CheckCount( MemoryStream stream, int count )
		{
			if( count < 0 || count > stream.Length - stream.Position )
			{
				throw new EndOfStreamException();
			}
			return count;
		}

		/// <summary>
		/// Reverses the array in place and returns it, but only on little-endian hosts, turning
		/// wire big-endian order into BitConverter's native order and back.
		/// </summary>
		private byte[] Reverse( byte[] bytes )
		{
			if( BitConverter.IsLittleEndian )
			{
				Array.Reverse( bytes );
			}
			return bytes;
		}
	}
}
