using System;
using System.Reflection;

namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// Serializeのために設定する属性.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class CpSerializeFieldAttribute : Attribute
	{
		/// <summary>
		/// シリアライズ
		/// </summary>
		/// <param name="name"></param>
		public CpSerializeFieldAttribute() : this(int.MaxValue, null) { }

		public CpSerializeFieldAttribute(string name) : this(int.MaxValue, name) { }

		/// <param name="order"></param>
		public CpSerializeFieldAttribute(int order) : this(order, null) { }

		/// <param name="order"></param>
		/// <param name="name"></param>
		public CpSerializeFieldAttribute(int order, string name)
		{
			// Order is kept as given, negatives included. The name-only constructor passes
			// int.MaxValue, and the order-only one passes a null name.
			order_ = order;

			name_ = name;
		}

		/// <summary>
		/// nameを返します
		/// </summary>
		public string Name
		{
			get { return this.name_; }
		}

		/// <summary>
		/// orderを返します
		/// </summary>
		public int Order
		{
			get { return order_; }
		}

		// The post formats name the order and the name as tag and c.
		public int tag { get { return order_; } set { order_ = value; } }

		public string c { get { return name_; } set { name_ = value; } }

		
		private string name_;

		private int order_;
	}

	internal class CpFieldInfo
	{
		public int Order;

		/// <summary>
		/// This starts as empty, not null, unlike CpSerializeFieldAttribute.Name, which is null
		/// when only an order was given.
		/// </summary>
		public string Name = string.Empty;

		public FieldInfo FieldInfo;
	}

	internal class CpAnalyzedTable : System.Collections.Generic.Dictionary<Type, CpSerializeInfo>
	{
		public CpAnalyzedTable(int capacity) : base(capacity) { }
	}
}
