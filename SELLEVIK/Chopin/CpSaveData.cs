/*
 * Base for objects that move to and from JSON by reflection over their instance fields. Import
 * takes a dictionary, or a string decoded with MiniJSON, and matches each key to a field by its
 * name or by its CpSerializeField name. It then converts the value to the field's type, recursing
 * into nested CpSaveData fields through their ImportFromJSON. Export walks the fields the other
 * way, skips NonSerialized ones, and builds nested dictionaries and lists that the JSON property
 * hands to MiniJSON. A dirty flag records changes and is moved by ToDirty and ClearDirty, not by
 * import or export.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

using MiniJSON;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// クラス・構造体をJSONでやり取りするインターフェースを定義したクラス
	/// </summary>
	public class CpSaveData
	{
		/// <summary>
		/// Cache from attribute name to field, built on first need by GetCpSerializeField and
		/// marked NonSerialized so ConvertDict leaves it out.
		/// </summary>
		[NonSerialized]
		private Dictionary<string, FieldInfo> serialize_fields_relation;

		/// <summary>change flag</summary>
		[NonSerialized]
		protected bool is_dirty_;

		public CpSaveData(){}

		/// <summary>
		/// JSONデータをデコード
		/// </summary>
		[CpLuaIgnoreBind]
		public virtual void ImportFromJSON(Dictionary<string, object> json_dic)
		{
			// The base version only does the automatic field assignment; subclasses override it to
			// read other shapes.
			ImportAutoPrimitive(json_dic);
		}

		/// <summary>
		/// JSONのStringを指定して、メンバフィールドに自動代入を行う。
		/// フィールドは public / private 問わず代入します。
		/// </summary>
		[CpLuaIgnoreBind]
		public void ImportAutoPrimitive(string json_str)
		{
			// The decoded top level must be a JSON object, since an array or a scalar fails this
			// cast.
			Dictionary<string, object> dic = (Dictionary<string, object>)Json.Deserialize(json_str);

			ImportAutoPrimitive(dic);
		}

		/// <summary>
		/// Dictionaryを指定して、メンバフィールドに自動代入を行う。
		/// フィールドは public / private 問わず代入します。
		/// </summary>
		[CpLuaIgnoreBind]
		public void ImportAutoPrimitive(Dictionary<string, object> dic)
		{
			FieldInfo field;
			Type field_type;

			foreach (var item in dic)
			{
				// A field's own name wins, and the attribute name is tried only when no field has
				// that name, so a key like "v0" can reach a field named otherwise.
				field = this.GetType().GetField(item.Key, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

				if (field == null)
					field = GetCpSerializeField(item.Key);

				// Keys with no matching field are ignored, and so are fields of a type no branch
				// below covers, such as arrays or List<T>; subclasses like CpQuestProgress read
				// those in their own ImportFromJSON.
				if (field != null)
				{
					field_type = field.FieldType;

					if (field_type.IsEnum)
					{
						// Accepts either a bare number or the {"value__": n} wrapper that
						// ConvertDict writes for enums.
						object enum_value = item.Value is Dictionary<string, object> ? ((Dictionary<string, object>)item.Value)["value__"] : item.Value;
						field.SetValue(this, Enum.ToObject(field_type, enum_value));
					}
					else if(field_type == typeof(short))
					{
						field.SetValue(this, Convert.ToInt16(item.Value));
					}
					else if(field_type == typeof(int))
					{
						field.SetValue(this, Convert.ToInt32(item.Value));
					}
					else if (field_type == typeof(long))
					{
						field.SetValue(this, Convert.ToInt64(item.Value));
					}
					else if(field_type == typeof(ushort))
					{
						field.SetValue(this, Convert.ToUInt16(item.Value));
					}
					else if(field_type == typeof(uint))
					{
						field.SetValue(this, Convert.ToUInt32(item.Value));
					}
					else if(field_type == typeof(ulong))
					{
						field.SetValue(this, Convert.ToUInt64(item.Value));
					}
					else if(field_type == typeof(string))
					{
						// Assigned without conversion, so the JSON value must already be a string
						// or null.
						field.SetValue(this, item.Value);
					}
					else if(field_type == typeof(char))
					{
						field.SetValue(this, Convert.ToChar(item.Value));
					}
					else if (field_type == typeof(bool))
					{
						// Example: 1 becomes "1" and gives true, and "TRUE" gives true; 0, "false"
						// or any other text gives false.
						field.SetValue(this, item.Value.ToString() == "1" || item.Value.ToString().ToLower() == "true");
					}
					else if(field_type == typeof(double))
					{
						field.SetValue(this, Convert.ToDouble(item.Value));
					}
					else if (field_type == typeof(float))
					{
						field.SetValue(this, Convert.ToSingle(item.Value));
					}
					else if (field_type == typeof(decimal))
					{
						field.SetValue(this, Convert.ToDecimal(item.Value));
					}
					else if (field_type == typeof(sbyte))
					{
						field.SetValue(this, Convert.ToSByte(item.Value));
					}
					else if (field_type == typeof(byte))
					{
						field.SetValue(this, Convert.ToByte(item.Value));
					}
					else if (field_type.IsSubclassOf(typeof(CpSaveData)))
                    {
						// A JSON null leaves the current nested object as it is.
						if (item.Value == null)
						{
							continue;
						}

						// The existing instance is reused, so its ImportFromJSON override runs on
						// it. A new one is created only when the field is null, which needs a
						// public parameterless constructor.
						CpSaveData obj = (CpSaveData)field.GetValue(this);

						if(obj == null)
						{
							obj = (CpSaveData)Activator.CreateInstance(field_type);
						}

						obj.ImportFromJSON((Dictionary<string, object>)item.Value);
						field.SetValue(this, obj);
                    }
				}
			}
		}

		[CpLuaIgnoreBind]
		private FieldInfo GetCpSerializeField(string serialize_name)
		{
			// Built once per instance; when two fields share a name, the first one GetFields
			// returns keeps it.
			if(serialize_fields_relation == null)
			{
				serialize_fields_relation = new Dictionary<string, FieldInfo>();

				FieldInfo[] fields = this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

				foreach (FieldInfo field in fields)
				{
					var attr = field.GetCustomAttributes(typeof(CpSerializeFieldAttribute), true) as CpSerializeFieldAttribute[];
					if (attr.Length > 0 && !serialize_fields_relation.ContainsKey(attr[0].Name))
					{
						serialize_fields_relation.Add(attr[0].Name, field);
					}
				}
			}

			if(serialize_fields_relation.ContainsKey(serialize_name))
			{
				return serialize_fields_relation[serialize_name];
			}
			else
			{
				return null;
			}

		}

		/// <summary>
		/// Recomputed on every read, so each access walks all the fields again.
		/// </summary>
		[CpLuaIgnoreBind]
		public string JSON
		{
			get
			{
				return BuildJSON();
			}
		}

		[CpLuaIgnoreBind]
		private string BuildJSON()
		{
			return Json.Serialize(Dictionary);
		}

		[CpLuaIgnoreBind]
		public Dictionary<string,object> Dictionary
		{
			get
			{
				 return ConvertDict(this);
			}
		}

		[CpLuaIgnoreBind]private Dictionary<string, object> ConvertDict(object target)
		{
			// A null target gives null, which keeps null array and list elements as null in the
			// output.
			if (target == null) return null;

			var dic = new Dictionary<string, object>();
			Type field_type;

			FieldInfo[] fields = target.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

			foreach (FieldInfo field in fields)
			{
				var key = field.Name;
				// NonSerialized fields, such as the cache and the dirty flag, are left out.
				var non_serialized_attributes = field.GetCustomAttributes(typeof(NonSerializedAttribute), true) as NonSerializedAttribute[];
				if (non_serialized_attributes.Length > 0)
				{
					continue;
				}
				
				var custom_serialize_attributes = field.GetCustomAttributes(typeof(CpSerializeFieldAttribute), true) as CpSerializeFieldAttribute[];
				if (custom_serialize_attributes.Length > 0)
				{
					// The attribute name replaces the field name as the key, matching the fallback
					// lookup used on import.
					key = custom_serialize_attributes[0].Name;
				}

				field_type = field.FieldType;

				// Branches are tried in order: enum, primitive, array, List<T>, then CpSaveData
				// subclass. A field matching none of them produces no key at all.
				if (field_type.IsEnum)
				{
					var enum_dic = new Dictionary<string, object>(); // something up ugly.
					// Convert.ToInt32 throws OverflowException for a long-based enum value outside
					// the int range.
					enum_dic.Add("value__", Convert.ToInt32(field.GetValue(target)));
					dic.Add(key, enum_dic);
				}
				else if (isPrimitive(field_type))
				{
					dic.Add(key, field.GetValue(target));
				}
				else if (field_type.IsArray)
				{
					var list = new List<System.Object>();
					// A null array is written as null.
					var arrays = (Array) field.GetValue(target);
					if (arrays == null)
					{
						dic.Add(key, null);
						continue;
					}
					// Primitive elements are copied as they are, and any other element, not only a
					// CpSaveData, becomes a dictionary of its own fields by recursion.
					var element_type = field.FieldType.GetElementType();

					// body
					if(isPrimitive(element_type))
					{
						foreach (var item in arrays)
						{
							list.Add(item);
						}
					}
					else
					{
						foreach (var item in arrays)
						{
							list.Add(ConvertDict(item));
						}
					}

					// assign
					dic.Add(key, list.ToArray());
				}
				else if (field_type.IsGenericType && field_type.GetGenericTypeDefinition() == typeof(List<>))
				{
					// Lists are written as List<object>, while arrays are written as object[],
					// with the same element handling for both.
					var lists = (System.Collections.IList) field.GetValue(target);
					var type = field.FieldType.GetGenericArguments();

					if(lists != null)
					{
						var list = new List<System.Object>();
						// body
						if (isPrimitive(type[0]))
						{
							foreach (var item in lists)
							{
								list.Add(item);
							}
						}
						else
						{
							foreach (var item in lists)
							{
								list.Add(ConvertDict(item));
							}
						}

						// assign
						dic.Add(key, list);
					}
					else
					{
						dic.Add(key, null);
					}
				}
				else if (field_type.IsSubclassOf(typeof(CpSaveData)))
				{
					// A nested CpSaveData is converted through its Dictionary property, which
					// recurses into ConvertDict.
					var item = (CpSaveData)field.GetValue(target);
					if(item != null)
					{
						dic.Add(key, item.Dictionary);
					}
					else
					{
						dic.Add (key , null);
					}
				}
			}

			return dic;
		}

		[CpLuaIgnoreBind]
		private bool isPrimitive(System.Object target)
		{
			return isPrimitive(target.GetType());
		}

		[CpLuaIgnoreBind]
		private bool isPrimitive(Type type)
		{
			// Here string counts as primitive, so string fields and elements are copied as they
			// are; enums never reach this check because their own branch comes first.
			if (type == typeof(sbyte) || type == typeof(byte) || type == typeof(short) ||
				type == typeof(ushort) || type == typeof(int) || type == typeof(uint) ||
				type == typeof(long) || type == typeof(ulong) || type == typeof(float) ||
				type == typeof(double) || type == typeof(decimal) || type == typeof(bool) ||
				type == typeof(char) || type == typeof(string))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only ToDirty and ClearDirty in this class change the flag; import and export leave it
		/// alone.
		/// </summary>
		[CpLuaIgnoreBind]
		/// <summary>
		/// データが更新されているか
		/// </summary>
		public virtual bool IsDirty ()
		{
			return is_dirty_;
		}

		[CpLuaIgnoreBind]
		public virtual void ToDirty ()
		{
			is_dirty_ = true;
		}

		[CpLuaIgnoreBind]
		public virtual void ClearDirty ()
		{
			is_dirty_ = false;
		}

	}
}
