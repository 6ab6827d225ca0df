// Stand-in for ExitGames.Client.Photon (the Photon client library under PUN): Hashtable and
// PhotonPeer's custom type registry. The game's own ReceiverGroup is in SELLEVIK/ExitGames.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public delegate byte[] SerializeMethod(object customObject);
	public delegate object DeserializeMethod(byte[] serializedCustomObject);

	// Photon's Hashtable: a missing key reads as null.
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable() {}
		public Hashtable(int capacity) : base(capacity) {}

		public new object this[object key]
		{
			get { object value; return TryGetValue(key, out value) ? value : null; }
			set { base[key] = value; }
		}
	}

	public class PhotonPeer
	{
		sealed class CustomType
		{
			public SerializeMethod Serialize;
			public DeserializeMethod Deserialize;
		}

		static readonly Dictionary<Type, CustomType> custom_types_ = new Dictionary<Type, CustomType>();
		static readonly HashSet<byte> custom_codes_ = new HashSet<byte>();

		// False when the type or the code is taken already.
		public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod deserializeMethod)
		{
			if (custom_types_.ContainsKey(customType) || !custom_codes_.Add(code)) return false;
			custom_types_[customType] = new CustomType { Serialize = serializeMethod, Deserialize = deserializeMethod };
			return true;
		}

		// What a receiver gets of a sent value: registered types go through their serializer and back,
		// arrays and tables are copied item by item, the rest is passed as is.
		internal static object Transfer(object value)
		{
			if (value == null) return null;
			CustomType custom;
			if (custom_types_.TryGetValue(value.GetType(), out custom)) return custom.Deserialize(custom.Serialize(value));
			if (value is object[] array)
			{
				var copy = new object[array.Length];
				for (int i = 0; i < array.Length; i++) copy[i] = Transfer(array[i]);
				return copy;
			}
			if (value is Hashtable table)
			{
				var copy = new Hashtable();
				foreach (KeyValuePair<object, object> pair in table) copy[pair.Key] = Transfer(pair.Value);
				return copy;
			}
			return value;
		}
	}
}
