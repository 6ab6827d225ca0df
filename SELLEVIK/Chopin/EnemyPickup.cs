namespace SELLEVIK.Chopin {
	/// <summary>
	/// ロワイヤルピックアップ用敵キャラクターデータ
	/// </summary>
	public class EnemyPickup {
		/// <summary>
		/// 敵表示方法
		/// </summary>
		public enum DisplayType {
			/// <summary>モデル</summary>
			MODEL = 1,
			/// <summary>画像</summary>
			IMAGE = 2,
		}
	}
}
