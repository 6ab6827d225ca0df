using System;


namespace SELLEVIK.Chopin {

	/// <summary>
	/// プレハブのVariableアトリビュート.
	/// 下記フィールドにこのアトリビュートをつけて利用する.
	/// ・CpMonoBehaviour
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class CpPrefabVariableAttribute : Attribute {


		/// <summary>
		/// 名前文字列.
		/// </summary>
		public readonly string name = String.Empty;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="name">Name.</param>
		public CpPrefabVariableAttribute(string name) {
			// Only fields may carry this attribute, once each. The constructor always replaces the
			// empty default.
			this.name = name;
		}
	}

}
